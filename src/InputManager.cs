/*
 * Static, shared registry of VtButton virtual buttons keyed by name. Reading or pressing an
 * unknown name registers a new button on the spot, so callers never need to register first. An
 * explicit RegisterVirtualButton with a taken name logs an error and keeps the existing button.
 */
using System.Collections.Generic;

public static class InputManager
{
    static Dictionary<string, VtButton> m_VirtualButtons = new Dictionary<string, VtButton>();

    public static bool ButtonExists(string name)
    {
        return m_VirtualButtons.ContainsKey(name);
    }

    public static void RegisterVirtualButton(VtButton button)
    {
        // Duplicates are refused rather than replaced, so the first registered button keeps its
        // state.
        if (m_VirtualButtons.ContainsKey(button.name))
        {
            UnityEngine.Debug.LogError("There is already a virtual button named " + button.name + " registered.");
        }
        else {
            m_VirtualButtons.Add(button.name, button);
        }
    }

    public static void UnRegisterVirtualButton(string name)
    {
        if (m_VirtualButtons.ContainsKey(name))
        {
            m_VirtualButtons.Remove(name);
        }
    }


    public static bool GetButton(string name)
    {
        if (m_VirtualButtons.ContainsKey(name))
        {
            return m_VirtualButtons[name].GetButton;
        }

        // An unknown name is created here, and its initial state is returned.
        RegisterVirtualButton(new VtButton(name));
        return m_VirtualButtons[name].GetButton;
    }


    public static void SetButtonDown(string name)
    {
        if (!m_VirtualButtons.ContainsKey(name))
        {
            RegisterVirtualButton(new VtButton(name));
        }

        // Pressed and Released both go through this lookup, so down and up events for one name
        // always reach the same button.
        m_VirtualButtons[name].Pressed();
    }

    public static void SetButtonUp(string name)
    {
        if (!m_VirtualButtons.ContainsKey(name))
        {
            RegisterVirtualButton(new VtButton(name));
        }

        m_VirtualButtons[name].Released();
    }

}
