using UnityEngine;

/// <summary>
/// Put on the player's ship models (in battle and in the hangar): gives the renderers under the
/// model the player colour, as shared coloured copies of their materials, and again when
/// DataClass.OnPlayerFleetColorchange is raised.
/// </summary>
public class PlayerShipMatManage : MonoBehaviour
{
    public static Color playerColor = Color.blue;

    private bool isListening;

    void Start()
    {
        ApplyPlayerColor();
        if (DataClass.Instance != null)
        {
            DataClass.Instance.OnPlayerFleetColorchange.OnAction += ApplyPlayerColor;
            isListening = true;
        }
    }

    void OnDestroy()
    {
        if (isListening && DataClass.Instance != null)
            DataClass.Instance.OnPlayerFleetColorchange.OnAction -= ApplyPlayerColor;
    }

    void ApplyPlayerColor()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i].sharedMaterial != null)
                renderers[i].sharedMaterial = GetPlayerMaterial(renderers[i].sharedMaterial);
        }
    }

    /// <summary>
    /// The shared copy of mat in the player colour.
    /// </summary>
    public static Material GetPlayerMaterial(Material mat)
    {
        return ShipMatManager.GetColorMaterial(mat, playerColor, "player" + playerColor);
    }
}
