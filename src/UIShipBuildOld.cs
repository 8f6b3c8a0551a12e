/*
 * Button handlers that switch the sibling IMenu between its upgrade and category states.
 */
using UnityEngine;

public class UIShipBuildOld : MonoBehaviour
{
    public void ButtonAct_categorySelect(int num)
    {
        GetComponent<IMenu>().SwitchState("upgrade");
    }

    public void ButtonAct_backToCategory()
    {
        GetComponent<IMenu>().SwitchState("category");
    }
}
