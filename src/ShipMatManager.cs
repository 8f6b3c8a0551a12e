using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Material swaps of a ship model (also of a fortress and its explosion). It remembers the own
/// material of each renderer under it, as they are when it wakes or when AppendRenderer adds
/// parts. SetTempMaterial puts one material over all of them (cloaking, nebula);
/// RestoreToOriginalMat puts the own materials back in the colour of the side; ChangeOriginalMatToColor
/// recolours the own materials (a fortress changing hands); SetPlayerFleetColor tints the renderers.
/// Colours are written to the "_NewColor" property, as AIManager does for its red enemy copies.
/// </summary>
public class ShipMatManager : MonoBehaviour
{
    public const string colorProperty = "_NewColor";

    private List<Renderer> renderers = new List<Renderer>();
    private List<Material> originalMats = new List<Material>();
    private bool isCollected;

    // Coloured copies shared by every ship, by colour and material name.
    private static Dictionary<string, Material> colorMatDict = new Dictionary<string, Material>();

    void Awake()
    {
        Collect();
    }

    void Collect()
    {
        if (isCollected)
            return;
        isCollected = true;
        AppendRenderer(transform);
    }

    /// <summary>
    /// Takes in the renderers under tf (a fitted weapon or thruster) with their current materials.
    /// </summary>
    public void AppendRenderer(Transform tf)
    {
        Collect();
        if (tf == null)
            return;

        Renderer[] found = tf.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < found.Length; i++)
        {
            if (renderers.Contains(found[i]))
                continue;
            renderers.Add(found[i]);
            originalMats.Add(found[i].sharedMaterial);
        }
    }

    public void SetTempMaterial(Material mat)
    {
        Collect();
        if (mat == null)
            return;
        for (int i = 0; i < renderers.Count; i++)
        {
            if (renderers[i] != null)
                renderers[i].sharedMaterial = mat;
        }
    }

    /// <summary>
    /// Own materials back: the player's ships in the player colour, allied ships as they are,
    /// the others in the red copies AIManager gives enemies.
    /// </summary>
    public void RestoreToOriginalMat(DCTeamType team, bool isPlayer)
    {
        Collect();
        for (int i = 0; i < renderers.Count; i++)
        {
            if (renderers[i] == null)
                continue;

            Material mat = originalMats[i];
            if (mat != null)
            {
                if (isPlayer)
                    mat = PlayerShipMatManage.GetPlayerMaterial(mat);
                else if (team != DCTeamType.alliance)
                    mat = GetEnemyMaterial(mat);
            }
            renderers[i].sharedMaterial = mat;
        }
    }

    /// <summary>
    /// Recolours the own materials: "white", "blue" or "red" (anything else counts as white).
    /// With isApply the renderers show them at once; otherwise at the next restore.
    /// </summary>
    public void ChangeOriginalMatToColor(string colorName, bool isApply)
    {
        Collect();
        Color color = Color.white;
        if (colorName == "blue")
            color = Color.blue;
        else if (colorName == "red")
            color = Color.red;

        for (int i = 0; i < renderers.Count; i++)
        {
            if (originalMats[i] != null)
                originalMats[i] = GetColorMaterial(originalMats[i], color, colorName);
            if (isApply && renderers[i] != null)
                renderers[i].sharedMaterial = originalMats[i];
        }
    }

    /// <summary>
    /// Tints every renderer (own copies of their materials) with the colour of a side.
    /// </summary>
    public void SetPlayerFleetColor(Color color)
    {
        Collect();
        for (int i = 0; i < renderers.Count; i++)
        {
            if (renderers[i] == null)
                continue;
            Material mat = renderers[i].material;
            mat.SetColor(colorProperty, color);
            mat.color = color;
        }
    }

    /// <summary>
    /// The shared copy of mat with the colour in "_NewColor". The colour key starts the copy's
    /// name, so copies of copies stay one per colour.
    /// </summary>
    public static Material GetColorMaterial(Material mat, Color color, string colorKey)
    {
        string baseName = mat.name;
        int split = baseName.IndexOf('|');
        if (split >= 0)
            baseName = baseName.Substring(split + 1);

        string key = colorKey + "|" + baseName;
        Material copy;
        if (!colorMatDict.TryGetValue(key, out copy) || copy == null)
        {
            copy = new Material(mat);
            copy.name = key;
            copy.SetColor(colorProperty, color);
            colorMatDict[key] = copy;
        }
        return copy;
    }

    // The red enemy copy, the one AIManager.SetMaterialEnemy shares when it has made it.
    static Material GetEnemyMaterial(Material mat)
    {
        Material red;
        if (AIManager.redMatDict != null && AIManager.redMatDict.TryGetValue(mat.name, out red) && red != null)
            return red;
        return GetColorMaterial(mat, Color.red, "red");
    }
}
