/*
 * On entering, sets the warp data's enable flag from activeFlag when warp data exists, then
 * finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("LANVOMEX")]
	public class PMWarpRechargeActive : FsmStateAction
	{
		public bool activeFlag;
		public override void OnEnter()
		{
			if (GameData.warpData != null)
				GameData.warpData.isEnable = activeFlag;

			Finish();
		}
	}
}
