/*
 * Slides a two-panel ship build menu between a category view and an upgrade view, and off screen
 * on close, by tweening anchorTrans with DOTween. _menuStateNum drives it: 0 closed, 1 closing, 3
 * and 5 while sliding into category or upgrade, 2 and 4 once settled there. SwitchState uses the
 * current state to decide which anchors stay visible during a slide. Open runs on every enable and
 * replays the remembered state name.
 */
using UnityEngine;
using DG.Tweening;

public class MenuShipBuildOld : MonoBehaviour, IMenu
{
    public Transform anchorTrans;
    public GameObject upgradeAnchor;
    public GameObject categoryAnchor;
    public Vector3 upgradePos;
    public Vector3 categotyPos;
    public Vector3 closePosOffset;
    public GameObject infoObj;
    public float animTime;
    public Ease easeType;

    /// <summary>
    /// Tween OnComplete callbacks move this from a sliding value (3 or 5) to the settled one (2 or
    /// 4), and OnDisable resets it to 0.
    /// </summary>
    int _menuStateNum;

    public string _stateName = string.Empty;

    public int GetMenuState()
    {
        return _menuStateNum;
    }

    public void Open()
    {
        if (string.IsNullOrEmpty(_stateName))
            _stateName = "category";

        SwitchState(_stateName);

        if (!this.gameObject.activeSelf)
            this.gameObject.SetActive(true);
    }

    public void Close()
    {
        // Close only acts when the menu is open or opening (state above 1), so a second Close
        // during the slide-out is ignored.
        if (_menuStateNum > 1)
        {
            infoObj.GetComponent<IMenu>().Close();
            _menuStateNum = 1;
            DOTween.Kill(anchorTrans);
            // Slides 3000 units up over twice animTime and deactivates only when the tween ends. A
            // SwitchState before then kills this tween, so the hide never runs.
            anchorTrans.DOLocalMoveY(anchorTrans.localPosition.y + 3000, animTime*2).SetEase(easeType).OnComplete(
                         () =>
                         {
                             _menuStateNum = 0;
                             this.gameObject.SetActive(false);
                         });
        }
    }

    public void SwitchState(string stateName)
    {
        _stateName = stateName;
        if (stateName == "category")
        {
            // Skipped when the menu is already in or entering category (2 or 3).
            if (_menuStateNum < 2 || _menuStateNum > 3)
            {
                categoryAnchor.SetActive(true);
                // Coming from upgrade (4 or 5), the upgrade panel stays visible while sliding.
                // From closed or closing (0 or 1), the anchor is first placed 3000 below so it
                // rises into place: categotyPos (0, 100, 0) starts at (0, -2900, 0).
                if (_menuStateNum > 1)
                {
                    upgradeAnchor.SetActive(true);
                    infoObj.GetComponent<IMenu>().Close();
                }
                else
                {
                    infoObj.SetActive(false);
                    upgradeAnchor.SetActive(false);
                    anchorTrans.SetLocalPosition(categotyPos - new Vector3(0, 3000, 0));
                }
                _menuStateNum = 3;
                // Killing first stops an earlier slide or close tween from completing and
                // overwriting the new state.
                DOTween.Kill(anchorTrans);
                anchorTrans.DOLocalMove(categotyPos, animTime).SetEase(easeType).OnComplete(
                                          () =>
                                          {
                                              _menuStateNum = 2;
                                              upgradeAnchor.SetActive(false);
                                          });
            }
        }
        else if (stateName == "upgrade")
        {
            // Runs from any state below 4, so from closed, closing or category.
            if (_menuStateNum < 4)
            {
                upgradeAnchor.SetActive(true);

                infoObj.GetComponent<IMenu>().Open();

                // From category (2 or 3), the category panel stays up during the slide and is
                // hidden in OnComplete. Otherwise it is hidden at once and the anchor starts 3000
                // below upgradePos.
                if (_menuStateNum > 1)
                {
                    categoryAnchor.SetActive(true);
                }
                else
                {
                    categoryAnchor.SetActive(false);
                    anchorTrans.SetLocalPosition(upgradePos - new Vector3(0, 3000, 0));
                }
                _menuStateNum = 5;
                DOTween.Kill(anchorTrans);
                anchorTrans.DOLocalMove(upgradePos, animTime).SetEase(easeType).OnComplete(
                                () =>
                                {
                                    _menuStateNum = 4;
                                    categoryAnchor.SetActive(false);
                                });
            }
        }
    }

    void OnEnable()
    {
        Open();
    }

    void OnDisable()
    {
        _menuStateNum = 0;
    }
}
