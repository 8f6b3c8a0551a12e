/*
 * A menu whose content slides in from below on Open and out upward on Close. A small state number
 * tracks progress: 0 when closed, 3 while opening, 2 when open and 1 while closing. The tween
 * completion callbacks move the state to 2 or 0, and OnDisable resets it to 0.
 */
using UnityEngine;
using DG.Tweening;

public class MeneDailyMission : MonoBehaviour , IMenu {

    // 움직여줄 컨텐츠
    public Transform anchorTrans;

    // 애니메이션 설정
    public float animTime;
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
        // 액션
        if (_menuStateNum < 2)
        {
            // Open works only from state 0 or 1. A repeat Open while opening or open does nothing,
            // and an Open during closing kills the exit tween and restarts the entry.
            _menuStateNum = 3;
            // 등장 액션
            anchorTrans.DOKill();
            // Content starts 900 units below at z -300 and moves to the origin over animTime.
            anchorTrans.SetLocalPosition(new Vector3(0,-900,-300));
            anchorTrans.DOLocalMove(Vector3.zero, animTime).SetEase(easeType).OnComplete( () => {
                _menuStateNum = 2;
            });

            // 컨텐츠 온/오프
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }
    }

    // 메뉴 닫기
    public void Close()
    {
        if (_menuStateNum > 1)
        {
            // Close works only from state 2 or 3, so it can interrupt an opening. The object is
            // deactivated only when the exit tween completes.
            _menuStateNum = 1;
            // 퇴장 액션
            anchorTrans.DOKill();
            anchorTrans.DOLocalMove(new Vector3(0,900,-300), animTime).SetEase(easeType).OnComplete(() =>
            {
                _menuStateNum = 0;
                gameObject.SetActive(false);
            });
        }
    }

    // 스테이트 변경
    public void SwitchState(string stateName)
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        // If the object is disabled mid-tween, this resets the state to 0 so a later Open is
        // accepted.
        _menuStateNum = 0;
    }
}
