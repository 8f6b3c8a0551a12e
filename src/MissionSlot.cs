/*
 * Shows one mission row with its progress and reward. Init activates the row, stores the mission
 * and its daily flag, and draws it. UpdateUI reads the claim count and clear count from user data,
 * then asks the achieve data for the goal at that claim count. ButtonAct_getReward records a claim
 * once the goal is met, grants the reward, and redraws through GetReward's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MissionSlot : MonoBehaviour
{
	#region fields

	public DCTabSelect rewardTab;

	public MissionData missionData;

	public Image imageBG;

	[Header("slotSprite")]
	public Sprite gettedBGSpr;
	public Sprite activeBGSpr;
	public Sprite normalBGSpr;

	[Header("slotColor")]
	public Color gettedColor;
	public Color activeColor;
	public Color normalColor;

	public Text missionDesc;

	public Text missionGoal;

	public Image rewardIcon;

	public Text rewardText;

	public bool isDaily;

	public GameObject[] rewardGettableMark;

	/// <summary>
	/// reward holds the number of claims recorded so far. It is passed to GetMissionGoalCount, so
	/// the goal can change after each claim.
	/// </summary>
	private int reward;

	private int mCount;

	private int mGoal;

	#endregion

	#region inst

	public void Init(MissionData data, bool isDaily = false)
	{
		gameObject.SetActive(true);

		this.missionData = data;
		this.isDaily = isDaily;

		UpdateUI();
	}

	#endregion

	#region button act

	public void ButtonAct_getReward()
	{
		// mCount and mGoal come from the last UpdateUI, so a row is claimable only as its last
		// draw showed.
		if (mCount < mGoal) return;

		// The claim is recorded before granting, and the redraw is passed as GetReward's callback
		// instead of being called here.
		DataClass.Instance.userData.AddMissionReward(missionData.missionTargetId, 1, isDaily);
		
		DataClass.Instance.GetReward(missionData.reward, () => 
		{
			UpdateUI();
		});
	}

	#endregion

	#region update UI

	private void UpdateUI()
	{
		reward = DataClass.Instance.userData.GetMissionRewardCount(missionData.missionTargetId, isDaily);
		mCount = DataClass.Instance.userData.GetMissionClearCount(missionData.missionTargetId, isDaily);
		mGoal = missionData.achieve.GetMissionGoalCount(reward);

		// description code occupy
		if (missionData.missionDesc.Equals("daymd-011"))
		{
			// Two description keys get a name added, looked up by missionTargetId: a ship name for
			// the first and a galaxy name for the second. A fixed word is used when the lookup
			// yields null.
			StarShipConst shipConst = ConstData<StarShipConst>.dict[missionData.missionTargetId];
			missionDesc.text = string.Format("{0} ({1})",
			                                 Localization.Get(missionData.missionDesc),
			                                 shipConst != null ? Localization.Get(shipConst.shipDefaultName) : "Battleship");
		}
		else if (missionData.missionDesc.Equals("daymd-012"))
		{
			GalaxyConst galaxyConst = ConstData<GalaxyConst>.dict[missionData.missionTargetId];
			missionDesc.text = string.Format("{0} ({1})",
			                                 Localization.Get(missionData.missionDesc),
			                                 galaxyConst != null ? Localization.Get(galaxyConst.galaxyName) : "Galaxy");
		}
		else
		{
			missionDesc.text = Localization.Get(missionData.missionDesc);
		}

		// Progress is clamped, so 7 clears against a goal of 5 shows "5/5" and a negative count
		// shows 0.
		missionGoal.text = string.Format("{0}/{1}",
		                                 Mathf.Clamp(mCount, 0, mGoal),
		                                 mGoal);

		// The reward stays visible while the mission is in progress, never claimed, or of step
		// type. Example: mCount 5, mGoal 5, reward 0 gives the active look with gettable marks on.
		// The same counts with reward 1 on a non-step mission show the claimed look.
		if (mCount < mGoal || reward == 0 || missionData.achieve.achieveType == MissionAchieveData.AchieveType.step)
		{
			imageBG.color = mCount < mGoal ? normalColor : activeColor;
			imageBG.sprite = mCount < mGoal ? normalBGSpr : activeBGSpr;

			rewardTab.TabSelect(0);
			UpdateReward(missionData.reward);

			for (int i = 0; i < rewardGettableMark.Length; i++)
			{
				rewardGettableMark[i].SetActive(mCount >= mGoal);
			}
		}
		else
		{
			imageBG.color = gettedColor;
			imageBG.sprite = gettedBGSpr;

			rewardTab.TabSelect(1);

			for (int i = 0; i < rewardGettableMark.Length; i++)
			{
				rewardGettableMark[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Maps the reward type to an icon and a caption. None leaves the previous ones, and Ship looks
	/// up its localized name by rewardID.
	/// </summary>
	private void UpdateReward(RewardData reward)
	{
		switch (reward.rewardType)
		{
		case RewardData.RewardType.None:
			break;
		case RewardData.RewardType.Mineral:
			rewardIcon.sprite = SpriteProvider.GetSprite("mineral");
			rewardText.text = "x" + reward.rewardNum.ToString("N0");
			break;
		case RewardData.RewardType.Gas:
			rewardIcon.sprite = SpriteProvider.GetSprite("gas");
			rewardText.text = "x" + reward.rewardNum.ToString("N0");
			break;
		case RewardData.RewardType.Gem:
			rewardIcon.sprite = SpriteProvider.GetSprite("gem");
			rewardText.text = "x" + reward.rewardNum.ToString("N0");
			break;
		case RewardData.RewardType.Crew:
			rewardIcon.sprite = SpriteProvider.GetSprite("randCrew");
			rewardText.text = CrewSkillData.GetGradeName(reward.grade);
			break;
		case RewardData.RewardType.BluePrint:
			rewardIcon.sprite = SpriteProvider.GetSprite("bPrint" + reward.grade);
			rewardText.text = "x" + reward.rewardNum.ToString("N0");
			break;
		case RewardData.RewardType.Parts:
			rewardIcon.sprite = SpriteProvider.GetSprite("randParts");
			rewardText.text = "x" + reward.rewardNum.ToString("N0");
			break;
		case RewardData.RewardType.Ship:
			rewardIcon.sprite = SpriteProvider.GetSprite("randShip");
			rewardText.text = Localization.Get(ConstData<StarShipConst>.dict[reward.rewardID].shipDefaultName);
			break;
		}
	}

	#endregion
}
