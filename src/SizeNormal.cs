using UnityEngine;

/// <summary>
/// Sits on a ship model prefab and holds the scale that brings the model to a common display
/// size, so ships of different sizes fit the same slot.
/// </summary>
public class SizeNormal : MonoBehaviour
{
    public float normalSize = 1f;

    /// <summary>
    /// Sets the model's local scale to normalSize on every axis.
    /// </summary>
    public void SetNormalSize()
    {
        transform.localScale = Vector3.one * normalSize;
    }
}
