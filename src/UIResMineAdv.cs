/*
 * Panel for one resource mine, mineral or gas by type. OnEnable registers the static Instance,
 * picks the mine data, fills the crew list, subscribes UpdateTimer to mining income, and resets
 * the layout to state 0. OnDisable unsubscribes and saves if a crew edit set the static _isChange.
 * StateChange switches between the overview (0) and crew assignment (1) with 0.15 s tweens.
 * UpdateUI draws capacity, speed and crew bonus, showing changes against a baseline taken in state
 * 0.
 */
using UnityEngine;
using DG.Tweening;

public class UIResMineAdv : MonoBehaviour
{
	#region fields

	public static UIResMineAdv Instance;

	/// <summary>
	/// Static, so it is shared by the mineral and gas panels. OnEnable clears it, the crew edit
	/// methods set it, and OnDisable saves when it is set.
	/// </summary>
	public static bool _isChange;

	public int _currentState;

	public DCCostType type;

	public TextMesh capacityText;

	public Transform capacityGauge;

	public TextMesh speedText;

	public TextMesh crewBonusText;

	public TextMesh mineCountText;

	public TextMesh nextUpgradeText;

	public DCTab nextUpgradeStateTab;

	public TextMesh levelText;

	private ResMineData _resMineData;

	public Transform mineModelUpgradeAnchor;
	public Transform mineCapacityUpgradeAnchor;

	public DCCostUI levelUPCostUI;
	public DCCostUI capacityLevelUpCostUI;

	public TextMesh capacityLevelText;

	public GameObject capacityUIAnchor;
	public GameObject detailInfoUIAnchor;

	public GameObject crewAssingListAnchor;

	public RectTransform[] stateSwitchAnchors;

	public Transform mineModelAnchor;

	public UICrewMineList crewMineList;

	public DCTab levelUpBtnTab;
	public DCTab capacityLevelUpBtnTab;

	public UICrewMineTopSlot[] crewMineSlot;

	public UITimeGauge miningTimer;

	/// <summary>
	/// These are captured only while _currentState is 0, so edits made in crew mode show +/- deltas
	/// against the speed and bonus the panel opened with.
	/// </summary>
	private float originalCrewBonus;
	private int originalMineSpeed;

	#endregion

	#region prop

	/// <summary>
	/// Maps type to the user's mineral or gas. Any other type reads 0, and writes to it are
	/// ignored.
	/// </summary>
	private int ResAmount
	{
		get
		{
			switch (type)
			{
			case DCCostType.Mineral:
				return ud.mineral.Val;
			case DCCostType.Gas:
				return ud.gas.Val;
			}
			return 0;
		}
		set
		{
			switch (type)
			{
			case DCCostType.Mineral:
				ud.mineral.Val = value;
				break;
			case DCCostType.Gas:
				ud.gas.Val = value;
				break;
			}
		}
	}

	#endregion

	#region main

	/// <summary>
	/// Assigned in OnEnable. ResAmount reads it, so UpdateUI must not run before OnEnable.
	/// </summary>
	private	UserData ud;

	private void OnEnable()
	{
		Instance = this;

		_currentState = 0;

		UIResMineAdv._isChange = false;

		ud = DataClass.Instance.userData;

		switch (type)
		{
		case DCCostType.Mineral:
			_resMineData = DataClass.Instance.userData.mineralMineData;
			break;
		case DCCostType.Gas:
			_resMineData = DataClass.Instance.userData.gasMineData;
			break;
		}
		
		crewMineList.Init(_resMineData, _resMineData.crewUIDList, 0);

		// Paired with the removal in OnDisable, so repeated enables do not stack handlers.
		DataClass.Instance.OnMiningResourceIncome.OnAction += UpdateTimer;

		UpdateUI();
		UpdateTimer();

		capacityUIAnchor.SetActive(true);
		detailInfoUIAnchor.SetActive(true);
		crewAssingListAnchor.SetActive(false);

		// Running tweens from StateChange are killed first, so they cannot move the anchors after
		// this reset.
		for (int i = 0; i < stateSwitchAnchors.Length; i++)
		{
			DOTween.Kill(stateSwitchAnchors[i]);
		}

		for (int i = 0; i < stateSwitchAnchors.Length; i++)
		{
			stateSwitchAnchors[i].anchoredPosition = Vector2.zero;
		}

		mineModelAnchor.localScale = Vector3.one;
	}

	private void OnDisable()
	{
		DataClass.Instance.OnMiningResourceIncome.OnAction -= UpdateTimer;

		if (_isChange)
		{
			DataClass.Instance.SaveUserData();
		}
	}

	public void OnOpen()
	{
	}

	#endregion

	#region state

	/// <summary>
	/// State 0 shows the info panels, tweens the anchors to y 0 and the model to scale 1, closes
	/// the crew list and redraws. State 1 hides the panels, tweens to y 125 and scale 1.5, and
	/// opens the list. Other values do nothing.
	/// </summary>
	public void StateChange(int state)
	{
		switch (state)
		{
		case 0:
			_currentState = 0;
			capacityUIAnchor.SetActive(true);
			detailInfoUIAnchor.SetActive(true);

			for (int i = 0; i < stateSwitchAnchors.Length; i++)
			{
				DOTween.Kill(stateSwitchAnchors[i]);
			}

			for (int i = 0; i < stateSwitchAnchors.Length; i++)
			{
				stateSwitchAnchors[i].DOAnchorPosY(0, 0.15f);
			}

			mineModelAnchor.DOScale(1f, 0.15f);

			crewAssingListAnchor.GetComponent<IMenu>().Close();

			UpdateUI();
			break;
		case 1:
			_currentState = 1;
			capacityUIAnchor.SetActive(false);
			detailInfoUIAnchor.SetActive(false);

			for (int i = 0; i < stateSwitchAnchors.Length; i++)
			{
				DOTween.Kill(stateSwitchAnchors[i]);
			}
			
			for (int i = 0; i < stateSwitchAnchors.Length; i++)
			{
				stateSwitchAnchors[i].DOAnchorPosY(125, 0.15f);
			}
			
			mineModelAnchor.DOScale(1.5f, 0.15f);

			crewAssingListAnchor.GetComponent<IMenu>().Open();
			break;
		}
	}

	#endregion

	#region timer

	private void UpdateTimer()
	{
		// The timer is read under the fixed key "miningRes" whatever the type. If no record
		// exists, the gauge is left as it was.
		BuildRecordData timer = TimerBuildRecord.GetTimerRecord("miningRes");
		
		if (timer != null)
		{
			miningTimer.Init(timer._buildStartTime,
			                 timer._buildDurarion,
			                 null);
		}
	}

	#endregion

	public void Refresh()
	{
		UpdateUI();
	}

	private void UpdateUI()
	{
		// The bonus is converted to percent, so 0.25 becomes 25. Speed is rounded up: a base of 10
		// per minute gives ceil(10 × 1.25) = 13.
		float crewBonus = _resMineData.GetCrewBonus() * 100;
		int mineSpeed = Mathf.CeilToInt(_resMineData.GetMineSpeedPerMin() * (1 + crewBonus / 100));

		if (_currentState == 0)
		{
			originalCrewBonus = crewBonus;
			originalMineSpeed = mineSpeed;
		}

		int capacity = _resMineData.GetCapacity();

		capacityText.text = string.Format("{0}/{1}",
		                                  ResAmount.longToSimple(true),
		                                  capacity.longToSimple(true));

		// The gauge width is the stored amount over capacity, clamped to 0..1, so 1500 of 1000
		// shows a full bar.
		capacityGauge.SetLocalScaleX(Mathf.Clamp01((float)ResAmount / capacity));

		speedText.text = string.Format("{0:0.#}<size=30>/MIN</size>",
		                               mineSpeed.longToSimple(true));

		// A lime suffix shows a gain and a red one a loss against the baseline. Equal values add
		// no suffix.
		if (mineSpeed > originalMineSpeed)
		{
			speedText.text += string.Format("<size=32><color=lime>(+{0:0.#})</color></size>",
			                               (mineSpeed - originalMineSpeed).longToSimple());
		}
		else if (mineSpeed < originalMineSpeed)
		{
			speedText.text += string.Format("<size=32><color=red>(-{0:0.#})</color></size>",
			                               (originalMineSpeed - mineSpeed).longToSimple());
		}

		crewBonusText.text = string.Format("+{0:0.#}",
		                                   crewBonus);

		if (crewBonus > originalCrewBonus)
		{
			crewBonusText.text += string.Format("<size=32><color=lime>(+{0:0.#})</color></size>",
			                                   (crewBonus - originalCrewBonus));
		}
		else if (crewBonus < originalCrewBonus)
		{
			crewBonusText.text += string.Format("<size=32><color=red>(-{0:0.#})</color></size>",
			                                   (originalCrewBonus - crewBonus));
		}

		crewBonusText.text += "<size=32>%</size>";

		mineCountText.text = _resMineData.mineNum.Val.ToString();

		// Example: if 5 mines are needed for an upgrade and 3 are owned, the text shows "2 MINE".
		// Otherwise it shows "-" at the top level and "OK" below it.
		if (_resMineData.GetMineForUpgrade() > _resMineData.mineNum.Val)
		{
			nextUpgradeStateTab.TabSelect(0);
			nextUpgradeText.text = string.Format("{0}<size=26> {1}</size>",
			                                     _resMineData.GetMineForUpgrade() - _resMineData.mineNum.Val,
			                                     "MINE");
		}
		else
		{
			nextUpgradeStateTab.TabSelect(1);
			nextUpgradeText.text = _resMineData.level.Val >= _resMineData._mineConst.maxLevel - 1 ? "-" : "OK";
		}

		// Levels are stored zero-based and shown plus one, so stored level 0 displays as LV 1.
		levelText.text = string.Format("<size=26>LV</size>\n{0}",
	                                   _resMineData.level.Val + 1);

		capacityLevelText.text = string.Format("<size=26>LV</size>\n{0}",
		                                       _resMineData.capacityLevel.Val + 1);

		int maxCrewNum = _resMineData.GetCrewMaxNum();
		// Slots at or above GetCrewMaxNum are hidden. crewUIDList is indexed up to that count
		// minus one.
		for (int i = 0; i < crewMineSlot.Length; i++)
		{
			if (i >= maxCrewNum)
			{
				crewMineSlot[i].gameObject.SetActive(false);
				continue;
			}

			crewMineSlot[i].gameObject.SetActive(true);
			crewMineSlot[i].Init(i,
			                     _resMineData.crewUIDList[i]);
		}

		// The max-level check comes first and picks tab 2. A mine shortfall picks tab 1, and only
		// tab 0 fills in the cost.
		if (_resMineData.level.Val >= _resMineData._mineConst.maxLevel - 1)
		{
			levelUpBtnTab.TabSelect(2);
		}
		else if (_resMineData.GetMineForUpgrade() > _resMineData.mineNum.Val)
		{
			levelUpBtnTab.TabSelect(1);
		}
		else
		{
			levelUpBtnTab.TabSelect(0);
			levelUPCostUI.Cost = _resMineData.GetLevelUpCost();
		}

		if (_resMineData.capacityLevel.Val >= _resMineData._mineConst.maxCapacityLevel - 1)
		{
			capacityLevelUpBtnTab.TabSelect(1);
		}
		else
		{
			capacityLevelUpBtnTab.TabSelect(0);
			capacityLevelUpCostUI.Cost = _resMineData.GetCapacityLevelUpCost();
		}

		if (mineModelUpgradeAnchor != null)
		{
			for (int i = 0; i < mineModelUpgradeAnchor.childCount; i++)
			{
				// Model children turn on cumulatively up to the level index. Capacity children
				// advance one per two levels, so capacityLevel 5 shows children 0 to 2.
				mineModelUpgradeAnchor.GetChild(i).gameObject.SetActive(i <= _resMineData.level.Val);
			}
		}

		if (mineCapacityUpgradeAnchor != null)
		{
			for (int i = 0; i < mineCapacityUpgradeAnchor.childCount; i++)
			{
				mineCapacityUpgradeAnchor.GetChild(i).gameObject.SetActive(i <= _resMineData.capacityLevel.Val / 2);
			}
		}
	}

	#region button

	public void ButtonAct_SelectCrewSlot(int num)
	{
		// In overview mode any slot tap sends CREW_ASSIGN. In crew mode an occupied slot selects
		// its crew in the list, and an empty slot does nothing.
		if (_currentState == 0)
		{
			GameControl.Instance.currentFsm.SendEvent("CREW_ASSIGN");
		}
		else
		{
			if (string.IsNullOrEmpty(_resMineData.crewUIDList[num])) return;
		
			crewMineList.SelectSlot(_resMineData.crewUIDList[num]);
		}
	}

	public void ButtonAct_LevelUP()
	{
		UserData ud = DataClass.Instance.userData;

		// On success the level rises and DataInit is reapplied with the same constants before the
		// redraw and save. On failure the same cost is passed to the not-enough dialog.
		if (ud.ConsumeCost(_resMineData.GetLevelUpCost()))
		{
			_resMineData.level.Val++;
			_resMineData.DataInit(_resMineData._mineConst);
			UpdateUI();
			DataClass.Instance.SaveUserData();
			DCUtility.soundPopAtOrigin("upgrade");
		}
		else
		{
			NotEnoughCredit.PopNotEnoughDlg(_resMineData.GetLevelUpCost());
		}
	}

	public void ButtonAct_CapacityLevelUp()
	{
		UserData ud = DataClass.Instance.userData;
		
		if (ud.ConsumeCost(_resMineData.GetCapacityLevelUpCost()))
		{
			// Unlike the level upgrade, this does not call DataInit.
			_resMineData.capacityLevel.Val++;
			UpdateUI();
			DataClass.Instance.SaveUserData();
			DCUtility.soundPopAtOrigin("upgrade");
		}
		else
		{
			NotEnoughCredit.PopNotEnoughDlg(_resMineData.GetCapacityLevelUpCost());
		}
	}

	#endregion
	
	#region controll

	public void DismissCrew(int slot)
	{
		// The crew is set back to Standby with no onboard id and the slot is emptied. The redraw
		// and the _isChange flag happen even when the slot was already empty.
		if (!string.IsNullOrEmpty(_resMineData.crewUIDList[slot]))
		{
			CrewData _data = CrewData.dict[_resMineData.crewUIDList[slot]];
			_data.state = CrewState.Standby;
			_data.onBoardUId = null;
			
			_resMineData.crewUIDList[slot] = string.Empty;
		}
		
		UpdateUI();
		
		crewMineList.Refresh();
		
		UIResMineAdv._isChange = true;
	}

	public void AssignCrew(int index, string crewUID)
	{
		if (string.IsNullOrEmpty(crewUID)) return;
		
		CrewData data = CrewData.dict[crewUID];
		// Only Standby crew can be assigned. A previous occupant is released to Standby, and the
		// new crew goes OnBoard under the mine's crewOnBoardID.
		if (data.state != CrewState.Standby) return;
		
		if (!string.IsNullOrEmpty(_resMineData.crewUIDList[index]))
		{
			CrewData _data = CrewData.dict[_resMineData.crewUIDList[index]];
			_data.state = CrewState.Standby;
			_data.onBoardUId = null;
		}
		
		_resMineData.crewUIDList[index] = crewUID;
		
		data.state = CrewState.OnBoard;
		data.onBoardUId = _resMineData._mineConst.crewOnBoardID;
		
		UpdateUI();
		
		crewMineList.Refresh();
		
		UIResMineAdv._isChange = true;
	}

	public void SwitchCrew(int fromIndex, int toIndex)
	{
		// Only the list order changes. Crew states are untouched and crewMineList is not
		// refreshed.
		string tmpUid = _resMineData.crewUIDList[toIndex];
		_resMineData.crewUIDList[toIndex] = _resMineData.crewUIDList[fromIndex];
		_resMineData.crewUIDList[fromIndex] = tmpUid;
		
		UpdateUI();
		
		UIResMineAdv._isChange = true;
	}

	private void BackEvent()
	{
		// Closes the crew detail when the list is in state 1, otherwise sends BACK to the current
		// FSM.
		if (crewMineList._stateNum == 1) crewMineList.ButtonAct_CloseDetail();
		else GameControl.Instance.currentFsm.SendEvent("BACK");
	}

	#endregion
}
