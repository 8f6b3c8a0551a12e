/*
 * A menu that staggers several anchors into their resting positions from an offset on Open, and
 * back out to the offset on Close. It uses the same 0 to 3 state number as the other menus.
 * Resting positions are captured once, in a static list shared by every instance, on the first
 * Awake or Open. The last anchor's tween carries the completion callback, and since it has the
 * largest delay, the state changes when the anchors finish.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class MenuCrewTraining : MonoBehaviour, IMenu {

    /// <summary>
    /// Because this list is static, the first capture fixes the positions for all instances. pos[i]
    /// must correspond to anchorTrans[i].
    /// </summary>
    public static List<Vector3> pos = null;

    // 움직여줄 컨텐츠들
    public Transform[] anchorTrans;
    public Vector3 offsetVector;

    // 트윈 설정
    public float animTime;
    public float delayTime;
    public Ease easeType;

    int _menuStateNum = 0;

    // 메뉴 상태 리턴
    public int GetMenuState()
    {
        return _menuStateNum;
    }

    // 메뉴 열기
    public void Open()
    {
        // 포지션 잡기
        if (pos == null)
        {
            pos = new List<Vector3>();
            for (int i = 0; i < anchorTrans.Length; i++)
            {
                pos.Add(anchorTrans[i].localPosition);
            }
        }

        // 액션
        if (_menuStateNum < 2)
        {
            _menuStateNum = 3;
            // 등장 액션
            for (int i = 0; i < anchorTrans.Length; i++)
            {
                DOTween.Kill(anchorTrans[i], false);
                // Each anchor jumps to its resting spot plus offsetVector, then moves back after a
                // delay of delayTime*i. For example, with delayTime 0.1, anchor 3 starts at 0.3s.
                anchorTrans[i].SetLocalPosition(pos[i] + offsetVector);
                if (i < anchorTrans.Length - 1)
                {
                    anchorTrans[i].DOLocalMove(pos[i], animTime).SetDelay(delayTime * i).SetEase(easeType);
                }
                else
                {
                    // The last anchor has the largest delay, so its completion marks the menu open
                    // (state 2).
                    anchorTrans[i].DOLocalMove(pos[i], animTime).SetEase(easeType).SetDelay(delayTime * i).OnComplete(() =>
                    {
                        _menuStateNum = 2;
                    });
                }
            }

            // 컨텐츠 온/오프
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }

        // 외부 변수설정
        var userData = DataClass.Instance.userData;
    }

    // 메뉴 닫기
    public void Close()
    {
        if (_menuStateNum > 1)
        {
            _menuStateNum = 1;
            // 퇴장 액션
            for (int i = 0; i < anchorTrans.Length; i++)
            {
                DOTween.Kill(anchorTrans[i], false);
                if (i < anchorTrans.Length - 1)
                {
                    // Exit delays are a fifth of the entry ones. For example, with delayTime 0.1,
                    // anchor 3 starts leaving at 0.06s.
                    anchorTrans[i].DOLocalMove(pos[i] + offsetVector, animTime).SetDelay(delayTime * i / 5).SetEase(easeType);
                }
                else
                {
                    anchorTrans[i].DOLocalMove(pos[i] + offsetVector, animTime).SetDelay(delayTime * i / 5).SetEase(easeType).OnComplete(() =>
                    {
                        _menuStateNum = 0;
                        gameObject.SetActive(false);
                    });
                }
            }
        }
    }

    // 스테이트 변경
    public void SwitchState(string stateName)
    {
    }

    /// <summary>
    /// Capturing here reads the positions before any Open tween has moved the anchors.
    /// </summary>
    void Awake()
    {
        // 포지션 잡기
        if (pos == null)
        {
            pos = new List<Vector3>();
            for (int i = 0; i < anchorTrans.Length; i++)
            {
                pos.Add(anchorTrans[i].localPosition);
            }
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        // Resetting to 0 on disable lets the next Open run its entry animation.
        _menuStateNum = 0;
    }
}
