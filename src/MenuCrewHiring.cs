/*
 * Opens or closes the sibling UICrewHiring component first, then runs the base menu's own open or
 * close.
 */
using UnityEngine;

public class MenuCrewHiring : MenuAnchorAnim
{
    public override void OnOpen()
    {
        GetComponent<UICrewHiring>().Open();
        base.OnOpen();
    }

    public override void OnClose()
    {
        GetComponent<UICrewHiring>().Close();
        base.OnClose();
    }
}
