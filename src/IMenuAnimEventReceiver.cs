/// <summary>
/// Told by a menu's animation component when the menu opens, closes or switches state.
/// </summary>
public interface IMenuAnimEventReceiver
{
    void DoOnOpen();
    void DoOnClose();
    void DoOnStateChange(string stateName);
}
