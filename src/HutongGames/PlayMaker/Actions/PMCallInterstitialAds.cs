using UnityEngine;

#if ! UNITY_EDITOR
#if UNITY_ADS
using UnityEngine.Advertisements;
#endif
#endif


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("LANVOMEX")]
	public class PMCallInterstitialAds : FsmStateAction
	{
		public override void OnEnter()
		{
			ADSController.EndGameShowAds();
			Finish();
		}
	}
}
