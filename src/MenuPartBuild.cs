/*
 * On opening, opens the sibling UIPartBuild and shows the tech tip once, using the "tech" flag.
 */
using UnityEngine;
using DG.Tweening;

public class MenuPartBuild : MenuAnchorAnim {

    public override void OnOpen()
    {
        GetComponent<UIPartBuild>().Open();
        if (FlagData.GetFlag("tech") == 0)
        {
            MenuProvider.Instance.OpenTip("tip-tech");
            FlagData.SetFlag("tech", 1);
        }
    }
}
