/*
 * A crew screen tab controller that selects one of three menus by index: 0 for list, 1 for hiring
 * and 2 for training. It opens the chosen menu and closes the other two through MenuProvider. The
 * current tab and the change flag are static, so they outlast any one instance, and Instance
 * points to the latest one to wake. If _isChange is true when the object is disabled, user data is
 * saved.
 */
using UnityEngine;

public class UICrewTab : MonoBehaviour {
    public static UICrewTab Instance = null;
    public static bool _isChange = false;

    public string listMenu;
    public string hiringMenu;
    public string trainingMenu;

    // 상태 변수
    public static int currentTabNum = 0;

    // 참조 변수
    // ui
    public DCTab tabPos;
    public DCTab tabColor;
    // menu
    IMenu imenu;

    void Awake()
    {
        Instance = this;
        // The IMenu on this same object gates the tab clicks in ButtonAct_tabSelect.
        imenu = GetComponent<IMenu>();
    }

    void OnEnable()
    {
        // Cleared on each enable, so the save on disable happens only for changes flagged during
        // this visit.
        _isChange = false;
    }

    void OnDisable()
    {
        if (_isChange)
        {
            DataClass.Instance.SaveUserData();
        }
    }

    public void StateChange()
    {
        // UI
        tabPos.TabSelect(currentTabNum);
        tabColor.TabSelect(currentTabNum);

        // Menu
        switch (currentTabNum)
        {
            // Any index outside 0 to 2 still moves the tab visuals, but no menu is opened or
            // closed.
            case 0:
                MenuProvider.Instance.OpenMenu(listMenu);
                MenuProvider.Instance.CloseMenu(hiringMenu);
                MenuProvider.Instance.CloseMenu(trainingMenu);
                break;
            case 1:
                MenuProvider.Instance.CloseMenu(listMenu);
                MenuProvider.Instance.OpenMenu(hiringMenu);
                MenuProvider.Instance.CloseMenu(trainingMenu);
                break;
            case 2:
                MenuProvider.Instance.CloseMenu(listMenu);
                MenuProvider.Instance.CloseMenu(hiringMenu);
                MenuProvider.Instance.OpenMenu(trainingMenu);
                break;
        }
    }

    public void ButtonAct_tabSelect(int num)
    {
        // 현재 위치 벗어나도록 하는 메뉴의 경우 동작 불가능하도록
        if (imenu.GetMenuState() < 2)
        {
            // Ignores clicks while the menu state is 0 or 1; states 2 and 3 allow switching.
            return;
        }

        // 같은 거 누른 경우
        if (num == currentTabNum)
        {
            return;
        }

        // 설정
        currentTabNum = num;

        // 상태 변경
        StateChange();
    }
}
