/*
 * Initializes the Google Mobile Ads SDK, loads one interstitial and the shared reward video, and
 * shows them on request through a single static instance. Two loading flags stop duplicate loads:
 * each is set when a load starts and cleared by the matching loaded or failed handler.
 * RequestAllAds loads the reward video first and waits for its flag to clear before loading the
 * interstitial. ShowRewardVideo stores the caller's callback, and the rewarded event sets
 * isReward. When the video closes, a coroutine passes isReward to that callback and then requests
 * both ads again.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using System;
using System.Collections;

public class AdmobHandler : MonoBehaviour
{


    /// <summary>
    /// Set by the first Awake that passes its checks; any later copy destroys itself.
    /// </summary>
    public static AdmobHandler Instance;

    private InterstitialAd interstitial;
    private bool loadingInterstitial = false;

    /// <summary>
    /// The callback from the most recent ShowRewardVideo call, which WaitReward invokes after the
    /// video closes.
    /// </summary>
    private Action<bool> rewardAction = null;
    private bool loadingReward = false;
    /// <summary>
    /// Reset to false before each show and set to true by the rewarded event, so the callback
    /// learns whether the reward was earned.
    /// </summary>
    private bool isReward = false;
    

    private void Awake()
    {
        // A second copy, or one created while StartFlag.isStart is false, destroys its GameObject,
        // so Instance keeps pointing at the first.
        if (Instance != null || !StartFlag.isStart)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;        
    }

    void Start()
    {
        InitAdmob();
    }

    void OnEnable()
    {
        // The reward video is a shared SDK singleton, so handlers are attached on enable and
        // removed in OnDisable to avoid adding them twice when the component is re-enabled.
        RewardBasedVideoAd.Instance.OnAdLoaded += HandleRewardBasedVideoLoaded;
        RewardBasedVideoAd.Instance.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        RewardBasedVideoAd.Instance.OnAdOpening += HandleRewardBasedVideoOpened;
        RewardBasedVideoAd.Instance.OnAdStarted += HandleRewardBasedVideoStarted;
        RewardBasedVideoAd.Instance.OnAdRewarded += HandleRewardBasedVideoRewarded;
        RewardBasedVideoAd.Instance.OnAdClosed += HandleRewardBasedVideoClosed;
        RewardBasedVideoAd.Instance.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
    }

    void OnDisable()
    {
        RewardBasedVideoAd.Instance.OnAdLoaded -= HandleRewardBasedVideoLoaded;
        RewardBasedVideoAd.Instance.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
        RewardBasedVideoAd.Instance.OnAdOpening -= HandleRewardBasedVideoOpened;
        RewardBasedVideoAd.Instance.OnAdStarted -= HandleRewardBasedVideoStarted;
        RewardBasedVideoAd.Instance.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        RewardBasedVideoAd.Instance.OnAdClosed -= HandleRewardBasedVideoClosed;
        RewardBasedVideoAd.Instance.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;

    }


    #region 초기화 대기
    public void RequestAllAds()
    {
        StartCoroutine(WaitRequestAllAds());
    }

    /// <summary>
    /// The interstitial is requested only after the reward video request has finished, whether it
    /// loaded or failed.
    /// </summary>
    IEnumerator WaitRequestAllAds()
    {
        RequestRewardVideo();        
        // If RequestRewardVideo returned early because a video was already loaded, loadingReward
        // stays false and this loop ends at once.
        while( loadingReward )
        {
            yield return null;
        }
        RequestInterstitial();
    }
    #endregion

    // Returns an ad request.
    public AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder().Build();
    }


    #region Admob 초기화 및 전면 광고
    void InitAdmob()
    {
        // Initialize the Google Mobile Ads SDK.
        string appId = "ca-app-pub-XXXXXXXXXXXXXXXX~XXXXXXXXXX";
        MobileAds.Initialize(appId);
    }

    // Load Interstitial
    public void RequestInterstitial()
    {
        if (this.interstitial != null && this.interstitial.IsLoaded())
        {
            // 광고가 이미 있음.
            return;
        }

        // Both load handlers clear the flag.
        if (loadingInterstitial) // 이미 로딩 중. 요청 중복.
        {
            return;
        }

        string interstitialID = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";


        // Create an interstitial.
        this.interstitial = new InterstitialAd(interstitialID);

        // Register for ad events.
        this.interstitial.OnAdLoaded += HandleOnAdLoaded;
        this.interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        this.interstitial.OnAdOpening += HandleOnAdOpened;
        this.interstitial.OnAdClosed += HandleOnAdClosed;
        this.interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplication;

        // Load an interstitial ad.
        this.interstitial.LoadAd(CreateAdRequest());

        // Cleared again by HandleOnAdLoaded or HandleOnAdFailedToLoad.
        loadingInterstitial = true;
    }

    // Show Interstitial
    public void ShowInterstitial(Action<bool> callback = null)
    {
        if (this.interstitial != null && this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
            // True here means only that Show was called, not that the ad has closed.
            if (callback != null)
                callback(true);
        }
        else
        {
            Debug.Log("Interstitial is not ready yet");
            if (callback != null)
                callback(false);
        }
    }
    #endregion

    #region Admob 리워드 광고
    public void RequestRewardVideo()
    {
        if (RewardBasedVideoAd.Instance.IsLoaded())
        {
            // 광고가 이미 있음.
            return;
        }
        if (loadingReward)
        {
            // 이미 로딩 중.
            return;
        }

        string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
        RewardBasedVideoAd.Instance.LoadAd(CreateAdRequest(), adUnitId);

        loadingReward = true;
    }

    public void ShowRewardVideo(Action<bool> handler = null)
    {
        // The handler is stored before the check, so when no video is loaded it is called at once
        // with false.
        this.rewardAction = handler;

        if (RewardBasedVideoAd.Instance.IsLoaded())
        {
            this.isReward = false;
            RewardBasedVideoAd.Instance.Show();
        }
        else
        {
            if (rewardAction != null)
                rewardAction(false);
        }
        
    }

    public bool IsReady()
    {
        return RewardBasedVideoAd.Instance.IsLoaded();
    }
    #endregion

    #region Admon 핸들러 - 전면광고.

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        loadingInterstitial = false;
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        loadingInterstitial = false;
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        // Stays true while the interstitial is open and is set back to false in HandleOnAdClosed.
        GameData.isFullScreenAdsDisplayed = true;
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {        
        GameData.isFullScreenAdsDisplayed = false;
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        
    }

    #endregion

    #region Admob 핸들러 - 리워드 광고

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        loadingReward = false;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        loadingReward = false;
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // The result is passed on later from a coroutine that waits until the end of the frame.
        StartCoroutine(WaitReward());
    }

    IEnumerator WaitReward()
    {
        yield return new WaitForEndOfFrame();

        // Without a stored callback, nothing is reported and no new ads are requested here.
        if (this.rewardAction != null)
        {
            this.rewardAction(isReward);

            // 리워드 다시 요청.
            RequestAllAds();
        }
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        this.isReward = true;
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        
    }

    #endregion
}
