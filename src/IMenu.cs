/// <summary>
/// A menu MenuProvider can show and hide. GetMenuState is 0 closed, 1 closing, 2 open (3 opening
/// for the animated ones); SwitchState passes a named state on to the menu.
/// </summary>
public interface IMenu
{
    void Open();
    void Close();
    int GetMenuState();
    void SwitchState(string stateName);
}
