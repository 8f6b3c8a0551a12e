using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("LANVOMEX")]
	public class PMBlockMiningCollect : FsmStateAction
	{
		// 광산 획득 활성화 웨이포인트에서 막을 수 있있으므로 그걸 처리하기 위한 action

		public bool collectEnable = false;
		public bool forcedCollectMineRes = false;

		public override void OnEnter()
		{
			// The flag is the inverse, so collectEnable false blocks collecting. Forced collection
			// runs regardless.
			GameData.isMiningCollectBlock = ! collectEnable;
			if (forcedCollectMineRes == true) {
				DataClass.Instance.MiningResForcedCollect();
			}
			Finish();
		}
	}
}
