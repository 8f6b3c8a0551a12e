/*
 * Shows one attendance reward cell, either daily (type 0) or chain (type 1), chosen by numId.
 * OnEnable loads the matching RewardData from AppData, then draws the cell. A nonzero entry in the
 * user's claim table for numId means the reward can be claimed. ButtonAct_Select zeroes that
 * entry, grants the reward, fires OnAttRewardGet and redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftAttSlot : MonoBehaviour
{
	#region fields

	[Tooltip("0- daily reward, 1-chainReward")]
	public int type;

	public int numId;

	public DCTab stateTab;

	[Tooltip("0-notAchieve, 1-achieve.")]
	public Color[] frameColor;

	public SpriteRenderer bgFrame;

	public GameObject achieveDataObj;

	public TextMesh dayText;

	public UnityEngine.UI.Image rewardIcon;

	public UnityEngine.UI.Text rewardText;

	private RewardData _rewardData;

	#endregion

	#region button act

	public void ButtonAct_Select()
	{
		UserData ud = DataClass.Instance.userData;
		AttendanceRewardData attRwd = AppData.Instance.attReward;

		if (type == 0)
		{
			// A zero entry means there is nothing to claim, so the tap does nothing. The entry is
			// zeroed before GetReward, so a second tap returns here and grants nothing.
			if (ud.getDailyAttRewardTable[numId] == 0) return;
			
			ud.getDailyAttRewardTable[numId] = 0;
		}
		else
		{
			if (ud.getChainAttRewardTable[numId] == 0) return;

			ud.getChainAttRewardTable[numId] = 0;
		}

		// _rewardData was filled by InitRewardData during OnEnable.
		DataClass.Instance.GetReward(_rewardData);
		DataClass.Instance.OnAttRewardGet.doAction();
		
		UpdateUI();
	}
	#endregion

	private void OnEnable()
	{
		InitRewardData();

		UpdateUI();
	}

	#region data

	private void InitRewardData()
	{
		AttendanceRewardData attRwd = AppData.Instance.attReward;

		if (type == 0)
		{
			// Daily rewards are indexed directly by numId. Chain entries wrap the reward together
			// with the chainNum threshold used in UpdateUI.
			_rewardData = attRwd.dailyAttReward[numId];
		}
		else
		{
			_rewardData = attRwd.chainReward[numId].reward;
		}
	}

	#endregion

	#region update UI

	private void UpdateUI()
	{
		UserData ud = DataClass.Instance.userData;
		AttendanceRewardData attRwd = AppData.Instance.attReward;

		if (type == 0)
		{
			// numId is zero-based, so numId 0 shows "DAY 1".
			dayText.text = string.Format("DAY {0}", numId + 1);

			// isStepOn means the day is reached or an unclaimed entry is pending. isAchieve means
			// the day is reached and its entry is zero. Example: with attDailyCount 3 and numId 1,
			// an entry of 0 gives tab 1, and an entry of 1 gives tab 0 with frame color 1.
			bool isStepOn = numId < ud.attDailyCount || ud.getDailyAttRewardTable[numId] > 0;
			bool isAchieve = numId < ud.attDailyCount && ud.getDailyAttRewardTable[numId] == 0;

			achieveDataObj.SetActive(isStepOn);
			// Frame index 0 marks a step not reached, 1 a pending claim, and 2 a reached and
			// claimed step, so frameColor needs at least three entries.
			bgFrame.color = frameColor[isStepOn ? (ud.getDailyAttRewardTable[numId] > 0 ? 1 : 2) : 0];
			// The marker color depends only on the claim entry, and is set even while the marker
			// is hidden.
			achieveDataObj.GetComponent<SpriteRenderer>().color = frameColor[ud.getDailyAttRewardTable[numId] > 0 ? 1 : 2];

			if (isAchieve)
			{
				stateTab.TabSelect(1);
			}
			else
			{
				stateTab.TabSelect(0);

				UpdateReward(_rewardData);
			}
		}
		else
		{
			// Chain cells compare the chainNum threshold with <=. Example: chainNum 7 with
			// chainAttCount 7 counts as reached.
			int achieveNum = attRwd.chainReward[numId].chainNum;
			dayText.text = string.Format("DAY {0}", achieveNum);

			bool isStepOn = achieveNum <= ud.chainAttCount || ud.getChainAttRewardTable[numId] > 0;
			bool isAchieve = achieveNum <= ud.chainAttCount && ud.getChainAttRewardTable[numId] == 0;

			achieveDataObj.SetActive(isStepOn);
			bgFrame.color = frameColor[isStepOn ? (ud.getChainAttRewardTable[numId] > 0 ? 1 : 2) : 0];
			achieveDataObj.GetComponent<SpriteRenderer>().color = frameColor[ud.getChainAttRewardTable[numId] > 0 ? 1 : 2];

			if (isAchieve)
			{
				stateTab.TabSelect(1);
			}
			else
			{
				stateTab.TabSelect(0);

				UpdateReward(_rewardData);
			}
		}
	}

	#endregion

	#region reward

	/// <summary>
	/// Each reward type sets an icon and a text. None leaves the previous content unchanged. Crew
	/// shows a grade name instead of a count, and Ship shows the localized ship name looked up by
	/// rewardID.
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
