using UnityEngine;

/// <summary>
/// Extension methods on Transform and int used across the game.
/// </summary>
public static class DCExtensions
{
    /// <summary>
    /// Moves the transform under parent keeping its own local position, rotation and scale, then
    /// resets each of them whose flag is set (position to zero, rotation to identity, scale to
    /// one).
    /// </summary>
    public static void SetParentAndReset(this Transform trans, Transform parent, bool inPos = true, bool inRot = true, bool inScale = true)
    {
        Vector3 localPos = trans.localPosition;
        Quaternion localRot = trans.localRotation;
        Vector3 localScale = trans.localScale;

        trans.parent = parent;

        trans.localPosition = inPos ? Vector3.zero : localPos;
        trans.localRotation = inRot ? Quaternion.identity : localRot;
        trans.localScale = inScale ? Vector3.one : localScale;
    }

    /// <summary>
    /// Empties the anchor, then instantiates prefab as its only child with a reset local pose.
    /// Returns the new child.
    /// </summary>
    public static Transform FillObject(this Transform anchor, GameObject prefab)
    {
        anchor.Clear();
        GameObject obj = Object.Instantiate(prefab);
        obj.transform.SetParentAndReset(anchor);
        return obj.transform;
    }

    /// <summary>
    /// FillObject with a prefab loaded from Resources; with useCache the asset stays in
    /// DCResources' cache, otherwise it is loaded without caching. Returns null if the path has no
    /// prefab.
    /// </summary>
    public static Transform FillObjectFromResource(this Transform anchor, string resourcePath, bool useCache)
    {
        GameObject prefab = useCache ? DCResources.Load<GameObject>(resourcePath) : DCResources.LoadTemporary<GameObject>(resourcePath);
        if (prefab == null)
        {
            return null;
        }
        return anchor.FillObject(prefab);
    }

    /// <summary>
    /// Sets the layer of the transform and of everything below it.
    /// </summary>
    public static void SetLayerRrecursively(this Transform trans, int layer)
    {
        trans.gameObject.layer = layer;
        for (int i = 0; i < trans.childCount; i++)
        {
            trans.GetChild(i).SetLayerRrecursively(layer);
        }
    }

    public static void SetLayerRrecursively(this Transform trans, string layerName)
    {
        trans.SetLayerRrecursively(LayerMask.NameToLayer(layerName));
    }

    public static void SetLocalPosition(this Transform trans, Vector3 pos)
    {
        trans.localPosition = pos;
    }

    public static void SetLocalX(this Transform trans, float x)
    {
        Vector3 pos = trans.localPosition;
        pos.x = x;
        trans.localPosition = pos;
    }

    public static void SetLocalY(this Transform trans, float y)
    {
        Vector3 pos = trans.localPosition;
        pos.y = y;
        trans.localPosition = pos;
    }

    public static void SetLocalZ(this Transform trans, float z)
    {
        Vector3 pos = trans.localPosition;
        pos.z = z;
        trans.localPosition = pos;
    }

    /// <summary>
    /// Sets only the x scale, as gauges fill along x.
    /// </summary>
    public static void SetLocalScaleX(this Transform trans, float x)
    {
        Vector3 scale = trans.localScale;
        scale.x = x;
        trans.localScale = scale;
    }

    /// <summary>
    /// Destroys every child. They are detached first, so childCount is 0 at once, even though
    /// Destroy itself waits for the end of the frame.
    /// </summary>
    public static void Clear(this Transform trans)
    {
        for (int i = trans.childCount - 1; i >= 0; i--)
        {
            Transform child = trans.GetChild(i);
            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Same as Clear.
    /// </summary>
    public static void ClearChild(this Transform trans)
    {
        trans.Clear();
    }

    /// <summary>
    /// Short form of a number, e.g. 12300 gives "12.3k" ("12.3K" with capital).
    /// </summary>
    public static string longToSimple(this int num, bool capital = false)
    {
        return DCUtility.longToSimple(num, capital);
    }
}
