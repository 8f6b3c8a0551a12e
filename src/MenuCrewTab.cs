/*
 * Slides the crew tab along local Z with DOTween and tracks its state: 0 closed, 1 closing, 3
 * opening, 2 open. Open acts only from 0 or 1 and Close only from 2 or 3, so repeated calls during
 * a move are ignored.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuCrewTab : MonoBehaviour, IMenu
{
    public Transform anchorTrans;

    public float animTime;
    public DG.Tweening.Ease easeType;

    int _menuStateNum;
    public int GetMenuState() { return _menuStateNum; }

    public void Open()
    {
        if (_menuStateNum < 2)
        {
            GetComponent<UICrewTab>().StateChange();

            _menuStateNum = 3;

            // Killing the anchor's running tween stops a half-done close from finishing later and
            // setting state 0 after this open.
            DG.Tweening.DOTween.Kill(anchorTrans);
            anchorTrans.SetLocalZ(-400);
            anchorTrans.DOLocalMoveZ(0, animTime).SetEase(easeType).OnComplete(() =>
            {
                _menuStateNum = 2;
            });

            if (!gameObject.activeSelf)
                gameObject.SetActive(true);

            // The tip shows only while the flag is 0; setting it to 1 keeps it from showing on
            // later opens.
            if (FlagData.GetFlag("crew") == 0)
            {
                MenuProvider.Instance.OpenTip("tip-crew");
                FlagData.SetFlag("crew", 1);
            }
        }
    }

    public void Close()
    {
        if (_menuStateNum > 1)
        {
            _menuStateNum = 1;

            DG.Tweening.DOTween.Kill(anchorTrans);
            anchorTrans.DOLocalMoveZ(-400, animTime).SetEase(easeType).OnComplete(() =>
            {
                _menuStateNum = 0;

                gameObject.SetActive(false);
            });
        }
    }
        
    public void SwitchState(string stateName)
    {
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// Resets to closed on any deactivation, including the SetActive(false) at the end of Close, so
    /// the next Open passes its check.
    /// </summary>
    void OnDisable()
    {
        // 기본적으로 닫힌 상태
        _menuStateNum = 0;
    }
}
