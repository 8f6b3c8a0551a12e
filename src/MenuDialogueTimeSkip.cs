/*
 * Shows the speed-up dialog for one build timer. Init hands the record's start time and duration
 * to UITimeGauge with TimeUpdate as its callback, which receives the seconds left. Each update
 * refreshes the gem cost and picks a tab for a paid, ad-reward or free skip. Once less than a
 * second remains, the dialog calls back with 1 and closes itself. The handlers pay gems, skip for
 * free, or show a rewarded video, and they release the gauge callback before the menu goes away.
 * isEnded blocks the buttons while a video reward is being applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuDialogueTimeSkip : MonoBehaviour, IMenu
{
    private BuildRecordData _buildRecord;
    private Action<int> _callback;

    public UITimeGauge timeGauge;

    public TextMesh[] gemCostText;

    public DCTab stateTab;

    /// <summary>
    /// This holds the latest seconds left reported by the gauge; ButtonAct_TimeSkip prices the skip
    /// from it.
    /// </summary>
    private float _leftTime;

    public bool isInstanceDlg = false;
    [SerializeField]
    public AnimProperty animProp;

    public Button rewardAdsBtn;
    /// <summary>
    /// This is set after a successful video, so button presses are ignored while RemoveAction waits
    /// for the end of the frame.
    /// </summary>
    private bool isEnded = false;

    [Serializable]
    public struct AnimProperty
    {
        public Transform anchor;
        public Vector3 anchorStartScale;

        public Transform effect;
        [HideInInspector]
        public SpriteRenderer effectRenderer;
        public Color effecStartColor;
        public Color effectEndColor;
        public Vector3 effectEndScale;

        public float sTime;
        public float eTime;
        public Ease popEase;
        public Ease effectEase;
        public Ease ColorEase;
    }
    private Sequence animSeq;

    //---------------------------
    private int _menuStateNum = 0;

    public int GetMenuState()
    {
        return _menuStateNum;
    }
    /// <summary>
    /// 뷰를 연다.
    /// </summary>
    public void Open()
    {
        //============================
        if (animSeq != null)
        {
            animSeq.Kill();
        }
        animProp.effectRenderer = animProp.effect.GetComponent<SpriteRenderer>();
        animSeq = DOTween.Sequence();
        animProp.anchor.localScale = animProp.anchorStartScale;
        animProp.effectRenderer.color = animProp.effecStartColor;
        animProp.effect.localScale = Vector3.one;
        animProp.effect.gameObject.SetActive(false);

        animSeq.Append(animProp.anchor.DOScale(1.0f, animProp.sTime)).SetEase(animProp.popEase).AppendCallback(() =>
        {
            animProp.effect.gameObject.SetActive(true);
        }).SetUpdate(true);

        animSeq.Append(animProp.effect.DOScale(animProp.effectEndScale, animProp.eTime))
            .SetEase(animProp.effectEase)
            .Join(animProp.effectRenderer.DOColor(animProp.effectEndColor, animProp.eTime))
            .SetEase(animProp.ColorEase);
        animSeq.OnComplete(() =>
        {
            animProp.effect.gameObject.SetActive(false);
        });

        animSeq.Play();
        //============================
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 뷰를 닫는다.
    /// </summary>
    public void Close()
    {
        if (isInstanceDlg)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    public void SwitchState(string stateName)
    {
    }
    //======================================
    public void Init(BuildRecordData buildRecord, Action<int> callback = null)
    {
        _buildRecord = buildRecord;
        _callback = callback;
        // TimeUpdate is registered here and removed again through timeGauge.ReleaseCallback.
        timeGauge.Init(buildRecord._buildStartTime, buildRecord._buildDurarion, TimeUpdate);
    }

    //--시간 업데이트.
    private void TimeUpdate(float leftTime)
    {
        _leftTime = leftTime;

        // Below one second the build is treated as done: the callback gets 1, the gauge callback
        // is released, and the dialog closes.
        if (_leftTime < 1.0f)
        {
            if(_callback != null)
            {
                _callback(1);
            }
            timeGauge.ReleaseCallback();
            MenuProvider.Instance.DestroyMenu(transform);
            return;
        }

        // The cost is recomputed on each update, so the gem price shown follows the remaining
        // time.
        DCCost cost = AppData.Instance.GetTimeSkipcost(leftTime);
        for (int i = 0; i<gemCostText.Length;++i)
        {
            gemCostText[i].text = cost.amount.ToString();
        }

        //남은 시간이 3분을 넘는 경우.
        if (_leftTime > 180f)
        {
            // Above 180 seconds, tab 1 is shown if this record's ad reward was already watched.
            // Otherwise tab 0 is shown, and its ad button is usable only when a video is ready.
            if(_buildRecord._isWatch == true)
            {
                stateTab.TabSelect(1);
            }
            else
            {
                rewardAdsBtn.interactable = ADSController.IsVideoReady();
                stateTab.TabSelect(0);
            }
        }
        //3분 이하일 경우.
        else
        {
            // At 180 seconds or less, tab 2 offers the free skip handled by ButtonAct_3TimeSkip.
            stateTab.TabSelect(2);
        }
    }

    //==========================================
    private void OnDisable()
    {
        _menuStateNum = 0;
    }

    //============================================
    public void ButtonActSelect(int selectNum)
    {
        if (isEnded)
            return;

        if (_callback != null)
        {
            _callback(selectNum);
        }
        timeGauge.ReleaseCallback();
        MenuProvider.Instance.DestroyMenu(transform);
    }

    public void ButtonAct_TimeSkip()
    {
        if (isEnded)
            return;

        DCCost gem = AppData.Instance.GetTimeSkipcost(_leftTime);
        // If the gems are consumed, the timer completes; if they fall short, the not-enough dialog
        // opens instead. Either way the callback gets 0 and this dialog closes.
        if (DataClass.Instance.userData.ConsumeCost(gem))
        {
            TimerBuildRecord.CompleteTimer(_buildRecord);
        }
        else
        {
            //보석 부족 다이얼로그.
            NotEnoughCredit.PopNotEnoughDlg(gem);
        }

        if (_callback != null)
        {
            _callback(0);
        }
        timeGauge.ReleaseCallback();
        MenuProvider.Instance.DestroyMenu(transform);
    }

    //3분 이하 시간 스킵.
    public void ButtonAct_3TimeSkip()
    {
        if (isEnded)
            return;

        // This completes the timer without charging gems.
        TimerBuildRecord.CompleteTimer(_buildRecord);

        if (_callback != null)
        {
            _callback(0);
        }
        timeGauge.ReleaseCallback();
        MenuProvider.Instance.DestroyMenu(transform);
    }
  
    public void ButtonAct_TimeSkipRewardAd()
    {
        if (isEnded)
            return;

        if (ADSController.IsVideoReady() == false)
        {
            return;
        }

        // The gauge callback is released before the video starts, so the gauge no longer drives
        // TimeUpdate while the ad is up.
        timeGauge.ReleaseCallback();
        ADSController.ShowVideo(ActionTimeSkip);
    }

    public void ActionTimeSkip(bool isSuccess)
    {
        // The full-screen ad flag is cleared whatever the outcome.
        GameData.isFullScreenAdsDisplayed = false;
        if (isSuccess)
        {
            // isEnded is set before the coroutine starts, so the buttons stay inert until it
            // destroys the menu.
            isEnded = true;
            StartCoroutine(RemoveAction());
        }
        else
        {
            // On failure the dialog closes with callback 0 and grants no reward.
            if (_callback != null)
            {
                _callback(0);
            }
            MenuProvider.Instance.DestroyMenu(transform);
        }

    }
    IEnumerator RemoveAction()
    {
        yield return new WaitForEndOfFrame();

        DataClass.Instance.userData.IncAdRewardsViewCount();

        // 광고 시간 스킵은 15분으로
        BuildRecordData br = TimerBuildRecord.GetTimerRecord(_buildRecord._buildtemId);
        // The record is fetched again by item ID. If no timer record exists any more, the
        // 900-second (15-minute) cut is skipped, but the callback, close and save still run.
        if (br != null)
        {
            TimerBuildRecord.ReduceTimer(br, 900f);
        }

        if (_callback != null)
        {
            _callback(0);
        }

        MenuProvider.Instance.DestroyMenu(transform);
        // User data is saved after the ad count and timer changes.
        DataClass.Instance.SaveUserData();
    }

}
