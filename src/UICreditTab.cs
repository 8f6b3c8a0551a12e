/*
 * Keeps the credit screen's tab selection in a static index and turns each selection into an FSM
 * event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICreditTab : MonoBehaviour
{
    public static UICreditTab Instance;
    public static int currentTabNum = 0;

    public DCTab tabPos;

    IMenu imenu;
    void Awake()
    {
        imenu = GetComponent<IMenu>();
        Instance = this;
    }

    void BackEvent()
    {
        GameControl.Instance.currentFsm.SendEvent("BACK");
    }




    public void StateChange()
    {
        // Index 0 sends GEM, 1 MINERAL and 2 GAS; any other index only moves the tab highlight.
        tabPos.TabSelect(currentTabNum);

        switch (currentTabNum)
        {
            case 0:
                GameControl.Instance.currentFsm.SendEvent("GEM");
                break;
            case 1:
                GameControl.Instance.currentFsm.SendEvent("MINERAL");
                break;
            case 2:
                GameControl.Instance.currentFsm.SendEvent("GAS");
                break;
        }
    }

    public void ButtonAct_tabSelect(int num)
    {
        // Ignores taps while the sibling IMenu reports a state below 2, and when the tab is
        // already current, so no event is sent twice.
        if (imenu.GetMenuState() < 2)
            return;

        if (num == currentTabNum)
            return;

        currentTabNum = num;
        StateChange();
    }
}
