/*
 * Grants 50 gems for a rewarded video at most once per 30 minutes. The cooldown is measured from
 * lastFreeGemTime, stored as an OLE Automation date; the button checks it before showing the ad
 * and GetRewardGem checks it again before paying. Each ad end raises OnRewardAdsActionEnd, which
 * refreshes the panel while it is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIRewardAdsGem : MonoBehaviour, IMenuAnimEventReceiver
{
    public GameObject rewardAdsBtnObj;
    public UITimeGauge timeGauge;

    public TextMesh rewardGemText;

    public void DoOnOpen()
    {
        // Do Nothing
    }

    public void DoOnClose()
    {
        // Do Nothing
    }

    public void DoOnStateChange(string state)
    {
        // Do Nothing
    }

    // ========================================================
    private static Action<bool> ans;

    public static void GetRewardGem(bool isSuccess)
    {
        GameData.isFullScreenAdsDisplayed = false;

        if (isSuccess)
        {
            UserData uData = DataClass.Instance.userData;
            uData.IncAdRewardsViewCount();

            // Despite its name this holds whole minutes; for example 29.9 minutes truncates to 29
            // and pays nothing, while 30.0 pays.
            int sec = (int)(DateTime.Now - DateTime.FromOADate(uData.lastFreeGemTime)).TotalMinutes;
            if (sec >= 30)
            {
                // 보상 젬 까ㅣㄱ
                uData.gem.Val += 50;
                ToasterMessage.Instance.SetSimpleMessage(string.Format("{0} + {1}", Localization.Get("gem"), 50), "pop");

                // The cooldown start is stamped only when gems are paid.
                uData.lastFreeGemTime = DateTime.Now.ToOADate();

                DataClass.Instance.SaveUserData();
            }
        }

        if (DataClass.Instance != null)
        {
            // Raised for every ad result, success or failure, so listeners refresh either way.
            DataClass.Instance.OnRewardAdsActionEnd.doAction();
        }
    }

    void OnEnable()
    {
        if (!StartFlag.isStart) return;

        DataClass.Instance.OnRewardAdsActionEnd.OnAction += UpdateUI;

        UpdateUI();
    }
    void OnDisable()
    {
        if (!StartFlag.isStart) return;

        DataClass.Instance.OnRewardAdsActionEnd.OnAction -= UpdateUI;
    }

    void UpdateUI()
    {
        UserData uData = DataClass.Instance.userData;

        if (rewardGemText != null)
        {
            rewardGemText.text = string.Format("+{0}", 50);
        }

        if (timeGauge != null)
        {
            timeGauge.Init(uData.lastFreeGemTime, 1800, null);
        }

        // 무료 보상 버튼: 영상 준비
        rewardAdsBtnObj.SetActive(ADSController.IsVideoReady());
    }


    public void ButtonAct_RewardAds()
    {
        if (!ADSController.IsVideoReady())
            return;

        UserData uData = DataClass.Instance.userData;

        // Same whole-minute cooldown as GetRewardGem; the ad is not shown until 30 minutes have
        // passed.
        int sec = (int)(DateTime.Now - DateTime.FromOADate(uData.lastFreeGemTime)).TotalMinutes;

        // 혹시 해서 넣어둠
        if (sec < 30)
            return;

        ADSController.ShowAdmobVideo(GetRewardGem);
    }
} 
