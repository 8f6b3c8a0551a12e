using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens menu prefabs by name from Resources ("menu/" + name) under a UI anchor, and keeps track of
/// the menus that are open, newest on top.
/// Menus opened by OpenMenu, OverlapMenu, OpenTip or GetMenu are made once and kept in menuDict
/// by name for reuse; InstanceMenu makes a new copy every time (dialogs), which is destroyed when
/// it goes away. Menus are shown and hidden through their IMenu (Open/Close, which play their
/// animations) or, without one, by activating and deactivating their object.
/// </summary>
public class MenuProvider : MonoBehaviour
{
    public static MenuProvider Instance = null;

    /// <summary>
    /// Reusable menus by name, whether open or not.
    /// </summary>
    public static Dictionary<string, Transform> menuDict = new Dictionary<string, Transform>();

    public string menuPath = "menu/";
    public string defaultAnchorName = "UIAnchor";

    // Open menus in the order they were opened; the last one is on top.
    List<Transform> activeMenus = new List<Transform>();
    // Names of the menus opened by OverlapMenu; a new overlap closes the one before it.
    List<string> overlapMenus = new List<string>();

    void Awake()
    {
        // The newest provider serves, so a scene that brings its own UI takes over.
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    #region open

    /// <summary>
    /// Makes a new copy of menu name under the anchor anchorName, opens it on top and returns it.
    /// Returns null if there is no such menu.
    /// </summary>
    public Transform InstanceMenu(string name, string anchorName)
    {
        Transform menu = LoadMenu(name, anchorName);
        if (menu == null)
        {
            return null;
        }
        ShowMenu(menu);
        return menu;
    }

    /// <summary>
    /// Opens menu name (made under the default anchor the first time) on top and returns it. An
    /// open menu is only moved to the top.
    /// </summary>
    public Transform OpenMenu(string name)
    {
        Transform menu = GetMenu(name);
        if (menu == null)
        {
            return null;
        }
        ShowMenu(menu);
        return menu;
    }

    /// <summary>
    /// Opens menu name over the others, under the anchor anchorName, after closing the menu that
    /// the last overlap opened. PeelMenu takes it off again.
    /// </summary>
    public void OverlapMenu(string name, string anchorName)
    {
        for (int i = overlapMenus.Count - 1; i >= 0; i--)
        {
            if (overlapMenus[i] != name)
            {
                CloseMenu(overlapMenus[i]);
            }
        }
        overlapMenus.Clear();

        Transform menu = GetMenu(name, anchorName);
        if (menu == null)
        {
            return;
        }
        overlapMenus.Add(name);
        ShowMenu(menu);
    }

    public void OverlapMenu(string name)
    {
        OverlapMenu(name, defaultAnchorName);
    }

    /// <summary>
    /// Opens the tip menu tipName, unless the player has turned tips off.
    /// </summary>
    public void OpenTip(string tipName)
    {
        if (SettingData.Instance != null && SettingData.Instance.tipEnable == 0)
        {
            return;
        }
        OpenMenu(tipName);
    }

    #endregion

    #region close

    /// <summary>
    /// Closes menu name if it is there; nothing happens otherwise.
    /// </summary>
    public void CloseMenu(string name)
    {
        Transform menu = FindMenu(name);
        if (menu != null)
        {
            CloseMenu(menu);
        }
    }

    public void CloseMenu(Transform menu)
    {
        if (menu == null)
        {
            return;
        }
        activeMenus.Remove(menu);
        overlapMenus.Remove(menu.name);

        IMenu imenu = menu.GetComponent<IMenu>();
        if (imenu != null)
        {
            imenu.Close();
        }
        else
        {
            menu.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Takes an overlapped menu off (see OverlapMenu).
    /// </summary>
    public void PeelMenu(string name)
    {
        CloseMenu(name);
    }

    public void PeelMenu(Transform menu)
    {
        CloseMenu(menu);
    }

    /// <summary>
    /// Hides menu name at once, without its close animation, so the next OpenMenu starts it over.
    /// </summary>
    public void DisableMenu(string name)
    {
        Transform menu = FindMenu(name);
        if (menu == null)
        {
            return;
        }
        activeMenus.Remove(menu);
        overlapMenus.Remove(name);
        menu.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes menu name (the newest one of that name) for good.
    /// </summary>
    public void DestroyMenu(string name)
    {
        Transform menu = FindMenu(name);
        if (menu != null)
        {
            DestroyMenu(menu);
        }
    }

    public void DestroyMenu(Transform menu)
    {
        if (menu == null)
        {
            return;
        }
        activeMenus.Remove(menu);
        overlapMenus.Remove(menu.name);

        Transform kept;
        if (menuDict.TryGetValue(menu.name, out kept) && kept == menu)
        {
            menuDict.Remove(menu.name);
        }
        Destroy(menu.gameObject);
    }

    /// <summary>
    /// Closes every open menu except those named in saveObjects (which may be null). Copies made
    /// by InstanceMenu are destroyed; the others are closed, at once when immediately is set, else
    /// through their close animation.
    /// </summary>
    public void ClearAllActiveMenu(bool immediately, List<string> saveObjects)
    {
        List<Transform> menus = new List<Transform>(activeMenus);
        for (int i = menus.Count - 1; i >= 0; i--)
        {
            Transform menu = menus[i];
            if (menu == null)
            {
                activeMenus.Remove(menu);
                continue;
            }
            if (saveObjects != null && saveObjects.Contains(menu.name))
            {
                continue;
            }

            Transform kept;
            if (!menuDict.TryGetValue(menu.name, out kept) || kept != menu)
            {
                DestroyMenu(menu);
            }
            else if (immediately)
            {
                DisableMenu(menu.name);
            }
            else
            {
                CloseMenu(menu);
            }
        }
    }

    #endregion

    #region query

    /// <summary>
    /// Returns menu name, making it (hidden, under the default anchor) if it does not exist yet.
    /// Returns null if there is no such menu.
    /// </summary>
    public Transform GetMenu(string name)
    {
        return GetMenu(name, defaultAnchorName);
    }

    /// <summary>
    /// True while menu name is there and shown.
    /// </summary>
    public bool GetActiveMenu(string name)
    {
        Transform menu = FindMenu(name);
        return menu != null && menu.gameObject.activeSelf;
    }

    /// <summary>
    /// Passes stateName to the IMenu of menu name, if that menu is there.
    /// </summary>
    public void StateChange(string name, string stateName)
    {
        Transform menu = FindMenu(name);
        if (menu == null)
        {
            return;
        }
        IMenu imenu = menu.GetComponent<IMenu>();
        if (imenu != null)
        {
            imenu.SwitchState(stateName);
        }
    }

    /// <summary>
    /// The topmost shown menu whose object carries a tag (UIBase, UIBackable, UIOverlap,
    /// UIInstance, UICover, UITip, UIDontBack, ...), or null. The back key acts on it.
    /// </summary>
    public static Transform GetTopMenuHasTag()
    {
        if (Instance == null)
        {
            return null;
        }
        List<Transform> menus = Instance.activeMenus;
        for (int i = menus.Count - 1; i >= 0; i--)
        {
            Transform menu = menus[i];
            if (menu == null)
            {
                menus.RemoveAt(i);
                continue;
            }
            if (!menu.gameObject.activeSelf)
            {
                continue;
            }
            string tag = menu.tag;
            if (!string.IsNullOrEmpty(tag) && tag != "Untagged")
            {
                return menu;
            }
        }
        return null;
    }

    #endregion

    #region inner

    Transform GetMenu(string name, string anchorName)
    {
        Transform menu = FindMenu(name);
        if (menu != null)
        {
            return menu;
        }
        menu = LoadMenu(name, anchorName);
        if (menu != null)
        {
            menuDict[name] = menu;
        }
        return menu;
    }

    /// <summary>
    /// The newest open menu called name, else the kept one; null if neither exists.
    /// </summary>
    Transform FindMenu(string name)
    {
        for (int i = activeMenus.Count - 1; i >= 0; i--)
        {
            if (activeMenus[i] == null)
            {
                activeMenus.RemoveAt(i);
                continue;
            }
            if (activeMenus[i].name == name)
            {
                return activeMenus[i];
            }
        }

        Transform menu;
        if (menuDict.TryGetValue(name, out menu))
        {
            if (menu != null)
            {
                return menu;
            }
            // Destroyed with its scene.
            menuDict.Remove(name);
        }
        return null;
    }

    /// <summary>
    /// Makes a hidden copy of the menu prefab under the anchor, keeping the prefab's local pose.
    /// The copy wakes up only when it is shown, already in place.
    /// </summary>
    Transform LoadMenu(string name, string anchorName)
    {
        GameObject prefab = Resources.Load<GameObject>(menuPath + name);
        if (prefab == null)
        {
            DCLog.Log("no menu in resource : " + name);
            return null;
        }

        bool prefabActive = prefab.activeSelf;
        prefab.SetActive(false);
        GameObject obj = Instantiate(prefab);
        prefab.SetActive(prefabActive);

        obj.name = name;
        obj.transform.SetParentAndReset(GetAnchor(anchorName), false, false, false);
        return obj.transform;
    }

    /// <summary>
    /// The anchor called anchorName; failing that a kept menu of that name (e.g. "MenuTop"), the
    /// default anchor, or this object.
    /// </summary>
    Transform GetAnchor(string anchorName)
    {
        UIAnchor anchor = UIAnchor.GetUIAnchor(anchorName);
        if (anchor != null)
        {
            return anchor.transform;
        }
        Transform menu;
        if (menuDict.TryGetValue(anchorName, out menu) && menu != null)
        {
            return menu;
        }
        if (anchorName != defaultAnchorName)
        {
            anchor = UIAnchor.GetUIAnchor(defaultAnchorName);
            if (anchor != null)
            {
                return anchor.transform;
            }
        }
        return transform;
    }

    /// <summary>
    /// Puts the menu on top of the open ones and opens it.
    /// </summary>
    void ShowMenu(Transform menu)
    {
        activeMenus.Remove(menu);
        activeMenus.Add(menu);

        IMenu imenu = menu.GetComponent<IMenu>();
        if (imenu != null)
        {
            imenu.Open();
        }
        if (!menu.gameObject.activeSelf)
        {
            menu.gameObject.SetActive(true);
        }
    }

    #endregion
}
