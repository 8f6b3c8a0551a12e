/*
 * Wraps the Unity Monetization rewarded-video placement in one kept instance. Awake keeps only the
 * first instance, and only once StartFlag.isStart is true. Start initializes the SDK with the
 * Android game id. ShowAd stores the handler and shows the placement. HandleShowResult maps
 * Finished to true and Skipped or Failed to false, then a coroutine reports the result at the end
 * of the frame and clears the handler.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Monetization;

public class UnityAdsHandler : MonoBehaviour {

	public static UnityAdsHandler Instance;

	public string android_game_id;
	public string ios_game_id;
	public bool testMode;

	private const string rewarded_video_id = "rewardedVideo";
	private bool isProcessing = false;

	private System.Action<bool> rewardAction;

	

	void Awake ()
	{
		if (Instance != null || StartFlag.isStart == false) {
			Destroy (gameObject);
		} else {
			Instance = this;
		}
	}

	// Use this for initialization
	void Start () {
		Initialize ();
	}

	void Initialize ()
	{
		if (string.IsNullOrEmpty(android_game_id))
		{
			Debug.Log("No UnityAds ID!");
			return;
		}
		Monetization.Initialize (android_game_id, testMode);
	}



	public bool IsReady ()
	{
		return  Monetization.IsReady (rewarded_video_id);
	}

	public void ShowAd (System.Action<bool> handler = null)
	{
		// When the placement is not ready, the handler gets false at once.
		if (!IsReady ()) {
			if (handler != null)
				handler (false);
			return;
		}
		// While an ad is showing, a new call returns without calling its handler, and the first
		// handler stays stored.
		if (isProcessing)
			return;


		isProcessing = true;
		rewardAction = handler;
		var showAdCallbacks = new ShowAdCallbacks ();
		showAdCallbacks.finishCallback = new ShowAdFinishCallback (HandleShowResult);
		// The as cast gives null if the placement content is of another type.
		ShowAdPlacementContent ad = Monetization.GetPlacementContent (rewarded_video_id) as ShowAdPlacementContent;
		ad.Show (showAdCallbacks);
	}

	private void HandleShowResult (ShowResult result)
	{
		bool successCheck = false;
     
        isProcessing = false;
		switch (result) {
		case ShowResult.Finished:
            successCheck = true;
			break;
		case ShowResult.Skipped:
			break;
		case ShowResult.Failed:
			break;
		}
        StartCoroutine (WaitReward (successCheck));
	}

	private IEnumerator WaitReward (bool success)
	{
		// The result is passed on at the end of the current frame from this object's coroutine.
		yield return new WaitForEndOfFrame ();
		if (rewardAction != null) {
			rewardAction (success);
			// The handler is cleared after use, so it runs at most once.
			rewardAction = null;
		}

	}
	
}
