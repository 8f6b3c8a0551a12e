/*
 * Routes rewarded-video and interstitial requests to AdmobHandler and UnityAdsHandler through
 * static methods, so no instance is needed. ShowVideo alternates between the two handlers using
 * the shared showVideoCount. After a Unity ad it tries Admob first next time, and after an Admob
 * ad it tries Unity first, falling back to the other handler when the preferred one is not ready.
 * Each show method sets GameData.isFullScreenAdsDisplayed before trying. It clears the flag and
 * reports false only when neither handler is ready. EndGameShowAds counts plays and asks for an
 * interstitial from the fifth play on.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class ADSController
{
    /// <summary>
    /// Which handler ShowVideo tries first: 0 means Unity first, 1 means Admob first. ShowVideo and
    /// ShowUnityVideo set it to 1 after handing off to Unity and 0 after handing off to Admob, so
    /// repeated calls alternate while both are ready.
    /// </summary>
    static int showVideoCount;

    /// <summary>
    /// Number of EndGameShowAds calls since the last interstitial whose callback reported true.
    /// </summary>
    static int playCount;

    public ADSController()
    {
    }

    public static bool IsVideoReady()
    {
        if (AdmobHandler.Instance.IsReady() || UnityAdsHandler.Instance.IsReady())
        {
            return true;
        }else
        {
            return false;
        }
    }

    public static void ShowVideo(System.Action<bool> callback = null)
    {
            // The flag stays true whenever an ad is handed off; only the path at the end of this
            // method resets it.
            GameData.isFullScreenAdsDisplayed = true;

            if (showVideoCount == 0)
            {
                if (UnityAdsHandler.Instance.IsReady())
                {
                    showVideoCount = 1;
                    UnityAdsHandler.Instance.ShowAd(callback);
                    return;
                }
                else if (AdmobHandler.Instance.IsReady())
                {
                    showVideoCount = 0;
                    AdmobHandler.Instance.ShowRewardVideo(callback);
                    return;
                }
            
             
            }
            else
            {
                if (AdmobHandler.Instance.IsReady())
                {
                    showVideoCount = 0;
                    AdmobHandler.Instance.ShowRewardVideo(callback);
                    return;
                }
                else if (UnityAdsHandler.Instance.IsReady())
                {
                    showVideoCount = 1;
                    UnityAdsHandler.Instance.ShowAd(callback);
                    return;
                }
           
             
            }
       
        // Reached only when neither handler was ready: the flag is reset and the callback, if any,
        // gets false at once.
        GameData.isFullScreenAdsDisplayed = false;
        if (callback != null)
        {
            callback(false);
        }

    }


 

    /// <summary>
    /// Same fallback as ShowVideo, but it always tries Admob first and never changes
    /// showVideoCount.
    /// </summary>
    public static void ShowAdmobVideo(System.Action<bool> callback = null)
    {
        GameData.isFullScreenAdsDisplayed = true;

        if (AdmobHandler.Instance.IsReady())
        {
            AdmobHandler.Instance.ShowRewardVideo(callback);
            return;
        }
  else if (UnityAdsHandler.Instance.IsReady())
        {
            UnityAdsHandler.Instance.ShowAd(callback);
            return;
        }
        GameData.isFullScreenAdsDisplayed = false;
        if (callback != null)
        {
          callback(false);
        }

    }
    public static void ShowUnityVideo(System.Action<bool> callback = null)
    {
        GameData.isFullScreenAdsDisplayed = true;

        if (UnityAdsHandler.Instance.IsReady())
        {
            showVideoCount = 1;
            UnityAdsHandler.Instance.ShowAd(callback);
            return;
        }
        else if (AdmobHandler.Instance.IsReady())
        {
            showVideoCount = 0;
            AdmobHandler.Instance.ShowRewardVideo(callback);
            return;
        }
        
        GameData.isFullScreenAdsDisplayed = false;
        if (callback != null)
        {
            callback(false);
        }

    }

	public static void ShowInterstitial()
	{
        AdmobHandler.Instance.ShowInterstitial(null);
    }

		/// <summary>
		/// Example: the fifth call raises playCount to 5 and asks for an interstitial. If its
		/// callback reports false, playCount stays at 5 and the sixth call asks again.
		/// </summary>
		public static void EndGameShowAds()
	{
	      playCount++;
		if(playCount >=5)
		{
		      AdmobHandler.Instance.ShowInterstitial(x =>
		{
		    if (x)
		    {
                playCount = 0;
		    }
		});
		}
        

	}

    public static void RequestAds()
    {
        AdmobHandler.Instance.RequestAllAds();
    }
}
