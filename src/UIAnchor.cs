using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named parent for UI: menus are placed under the anchor found by GetUIAnchor(name), which is
/// the object of that name tagged "UIAnchor"; menus a scene places under it are kept as opened.
/// screenScale is the size of the screen in UI units, uiHeight tall and as wide as the screen's
/// aspect makes it.
/// </summary>
public class UIAnchor : MonoBehaviour
{
    static Dictionary<string, UIAnchor> anchorDict = new Dictionary<string, UIAnchor>();

    public float uiHeight = 1280f;
    public Vector2 screenScale;

    void Awake()
    {
        anchorDict[gameObject.name] = this;
        UpdateScreenScale();
        // Menus a scene places under its anchor in advance are in the menu table from the start.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform menu = transform.GetChild(i);
            MenuProvider.menuDict[menu.name] = menu;
        }
    }

    void OnDestroy()
    {
        UIAnchor registered;
        if (anchorDict.TryGetValue(gameObject.name, out registered) && registered == this)
        {
            anchorDict.Remove(gameObject.name);
        }
    }

    void UpdateScreenScale()
    {
        float aspect = Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
        screenScale = new Vector2(uiHeight * aspect, uiHeight);
    }

    /// <summary>
    /// Returns the anchor named anchorName, or null if there is none. Objects tagged "UIAnchor"
    /// that have no UIAnchor component yet are given one.
    /// </summary>
    public static UIAnchor GetUIAnchor(string anchorName)
    {
        UIAnchor anchor;
        if (anchorDict.TryGetValue(anchorName, out anchor) && anchor != null)
        {
            return anchor;
        }

        GameObject[] tagged = GameObject.FindGameObjectsWithTag("UIAnchor");
        for (int i = 0; i < tagged.Length; i++)
        {
            if (tagged[i].name == anchorName)
            {
                anchor = tagged[i].GetComponent<UIAnchor>();
                if (anchor == null)
                {
                    anchor = tagged[i].AddComponent<UIAnchor>();
                }
                anchorDict[anchorName] = anchor;
                return anchor;
            }
        }
        return null;
    }
}
