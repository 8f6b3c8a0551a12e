/*
 * Shows the reward for completing the tip named by tipRewardId and offers to start or replay that
 * tip. OnEnable fetches the tip data, sets its localized name, and calls Init. Init fills the
 * reward view, then sets the state tab from the user flag "rewardTip-" plus the id. Both buttons
 * peel menuTrans before calling FsmMain.StartTip.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftSimpleSlot : MonoBehaviour
{
	#region fields

	public Transform menuTrans;

	public string tipRewardId;

	public string tipReplayId;

	public TextMesh nameText;

	public DCTab rewardTab;

	public Image iconImg;

	public Text numText;

	public SpriteRenderer shipRender;

	public Text shipNameText;

	public DCTab stateTab;

	private RewardData _data;

	#endregion

	#region act

	private void OnEnable()
	{
		TipCompleteRewardData tipReward = AppData.Instance.GetTipRewardData(tipRewardId);

		nameText.text = Localization.Get(tipReward.tipName);
		
		Init(tipReward.rewardData);
	}

	public void Init(RewardData data)
	{
		_data = data;

		// rewardTab 0 is the icon-and-count view and tab 1 is the ship showcase. None selects
		// neither tab.
		switch (data.rewardType)
		{
		case RewardData.RewardType.None:
			break;
		case RewardData.RewardType.Mineral:
			rewardTab.TabSelect(0);
			iconImg.sprite = SpriteProvider.GetSprite("mineral");
			numText.text = "x" + data.rewardNum.ToString("N0");
			break;
		case RewardData.RewardType.Gas:
			rewardTab.TabSelect(0);
			iconImg.sprite = SpriteProvider.GetSprite("gas");
			numText.text = "x" + data.rewardNum.ToString("N0");
			break;
		case RewardData.RewardType.Gem:
			rewardTab.TabSelect(0);
			iconImg.sprite = SpriteProvider.GetSprite("gem");
			numText.text = "x" + data.rewardNum.ToString("N0");
			break;
		case RewardData.RewardType.Crew:
			rewardTab.TabSelect(0);
			// Crew and parts use the first entry of rewardIDs, or fall back to rewardID when that
			// array is null or empty.
			var cid = data.rewardIDs == null || data.rewardIDs.Length == 0 ? data.rewardID : data.rewardIDs[0];
			iconImg.sprite = ConstData<CrewConst>.dict[cid].crewIconRsc.Load<Sprite>();
			numText.text = CrewSkillData.GetGradeName(data.grade);
			break;
		case RewardData.RewardType.BluePrint:
			rewardTab.TabSelect(0);
			iconImg.sprite = SpriteProvider.GetSprite("bPrint" + data.grade);
			// Blueprint and parts counts skip the "N0" format, so 1500 shows "x1500", while
			// mineral shows a grouped "x1,500" in cultures that use commas.
			numText.text = "x" + data.rewardNum;
			break;
		case RewardData.RewardType.Parts:
			rewardTab.TabSelect(0);
			cid = data.rewardIDs == null || data.rewardIDs.Length == 0 ? data.rewardID : data.rewardIDs[0];
			iconImg.sprite = ConstData<PartsConst>.dict[cid].partsIconRsc.Load<Sprite>();
			numText.text = "x" + data.rewardNum;
			break;
		case RewardData.RewardType.Ship:
			rewardTab.TabSelect(1);
			shipRender.sprite = ConstData<StarShipConst>.dict[data.rewardID].shipShowcaseSpr.Load<Sprite>();
			shipNameText.text = Localization.Get( ConstData<StarShipConst>.dict[data.rewardID].shipDefaultName );
			break;
		}

		UserData ud = DataClass.Instance.userData;
		// A flag of zero or below selects state tab 0, and any positive flag selects tab 1.
		if (ud.GetFlag("rewardTip-" + tipRewardId) <= 0)
		{
			stateTab.TabSelect(0);
		}
		else
		{
			stateTab.TabSelect(1);
		}
	}

	#endregion

	#region button act

	public void ButtonAct_StartTip()
	{
		MenuProvider.Instance.PeelMenu(menuTrans);

		FsmMain.StartTip(tipRewardId);
	}

	public void ButtonAct_ReplayTip()
	{
		MenuProvider.Instance.PeelMenu(menuTrans);

		// Replay uses tipReplayId when it is set, otherwise it uses the reward tip itself.
		FsmMain.StartTip(string.IsNullOrEmpty(tipReplayId) ? tipRewardId : tipReplayId);
	}

	#endregion
}
