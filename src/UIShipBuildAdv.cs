/*
 * Drives a rotating ship-build carousel. The drag control reports page numbers, and OnPageChange
 * maps each one to an entry of the list chosen by UIShipBuildFilter._filterNum. It then fills or
 * rotates four entity slots, and UpdateUI picks a state tab from the ship's unlock state. The
 * selection lives in the static _selectNum, which the button handlers and the blueprint and unlock
 * callbacks read back through GetFilteredList()[_selectNum]. OnEnable subscribes to game-data
 * events and calls Init, and OnDisable removes the same handlers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class UIShipBuildAdv: MonoBehaviour
{
	public static UIShipBuildAdv Instance;

	/// <summary>
	/// Rebuilt by UpdateListCollect on each Init. Filter 0 and unknown filter numbers use
	/// canBuildList, and filter 1 uses lockedList.
	/// </summary>
	private ListCollect listcollect;

	/// <summary>
	/// Index of the selected page within the current filtered list. Reinit resets it to 0.
	/// </summary>
	public static int _selectNum;
	public static StarShipConst _currentShipConst = null;
	public static DCAction onPageChange;
	/// <summary>
	/// Page shown at the last OnPageChange. A value of -1 makes OnPageChange refill slots 0 to 2
	/// instead of rotating them.
	/// </summary>
	private int _oldPage = -1;

	public DragToObjectRotSnap dragControl;
	public DCTab stateTab;
	public DCCostArrayUI buildCost;
	public UnityEngine.UI.Text reqTechText;
	public SpriteRenderer reqTechIcon;
	public UITimeGauge timeGauge;
	public ShipProp shipProp;

	public Transform wheelCircleAnchor;
	/// <summary>
	/// Used as a ring of four slots: [0] is the previous page, [1] the selected one, [2] the next
	/// one, and [3] a spare that OnPageChange refills when rotating.
	/// </summary>
	public List<UIShipBuildEntity> shipSlotList;

	private UserData ud;

	private void UpdateListCollect()
	{
		List<StarShipConst> allList = ConstData<StarShipConst>.list;
		// Root ships only, cheapest first by the amount of their first build cost entry, so
		// buildCost[0] must exist for every ship.
		listcollect.canBuildList = allList.OrderBy(pair=>pair.buildCost[0].amount).Where(pair => pair.IsRootShip()).ToList();
		// Ships with a negative unlock state, ordered by id.
		listcollect.lockedList = allList.OrderBy(pair=>pair.id).Where(pair=>pair.GetShipUnlockState()<0).ToList();
	}

	void Awake()
	{
		Instance = this;
	}

	public void Reinit ()
	{
		// Clearing _oldPage makes the next OnPageChange place all visible slots from scratch,
		// since the list contents may have changed.
		_oldPage = -1;
		_selectNum = 0;
		Init();
	}

	public void OnFilterChange (int num)
	{
		Reinit();
	}

	private void Init ()
	{
		UpdateListCollect();
		int pageOld = dragControl._currentPage;
		dragControl.MoveToPage(_selectNum,false);
		// When the drag control is already on the selected page, OnPageChange is called directly
		// so the slots and tabs still refresh for the rebuilt list.
		if(pageOld == _selectNum)
		{
			OnPageChange(_selectNum);
		}
	}

	private List<StarShipConst> GetFilteredList ()
	{
		List<StarShipConst> list;
		// Filter numbers 1 to 7 pick a fixed list. Filter 0 and any other value fall back to the
		// buildable list.
		switch(UIShipBuildFilter._filterNum)
		{
			case 1:
			list = listcollect.lockedList;
			break;
			case 2:
			list = ConstData<StarShipConst>.list;
			break;
			case 3:
			list = StarShipConst.laserList;
			break;
			case 4:
			list = StarShipConst.missileList;
			break;
			case 5:
			list = StarShipConst.pulseList;
			break;
			case 6:
			list = StarShipConst.defenseList;
			break;
			case 7:
			list = StarShipConst.specialList;
			break;
			default:
			list = listcollect.canBuildList;
			break;
		}
		// The drag range spans one snap step per entry plus a margin of 5. For example, with 10
		// ships and a snapAngle of 30, minAngle is -305 and maxAngle is -5.
		dragControl.minAngle = (list.Count * -dragControl.snapAngle) - 5;
		dragControl.maxAngle = -5;
		return list;
	}

	public void RefreshPage ()
	{
		_oldPage = -1;
		// The selected slot reloads its model before the page is shown again.
		shipSlotList[1].RefreshUI();
		dragControl.minAngle = (GetFilteredList().Count * -dragControl.snapAngle) - 5;
		dragControl.maxAngle = -5;
		dragControl.MoveToPage(_selectNum,false);
		// Called directly with _oldPage at -1, so all three visible slots are refilled.
		OnPageChange(_selectNum);
	}

	void OnEnable ()
	{
		ud = DataClass.Instance.userData;
		dragControl.OnPageChange.OnAction += OnPageChange;
		DataClass.Instance.OnShipBuildComplete.OnAction += OnStateChange;
		DataClass.Instance.OnShipBuildConfirm.OnAction += OnStateChange;
		DataClass.Instance.OnTechUpdate.OnAction += UpdateUI;
		DataClass.Instance.OnShipUnlockComplete.OnAction += OnShipUnlock;

		UIShipBuildFilter.OnFilterChange.OnAction += OnFilterChange;
		Init();
	}

	void OnDisable ()
	{
		dragControl.OnPageChange.OnAction -= OnPageChange;
		DataClass.Instance.OnShipBuildComplete.OnAction -= OnStateChange;
		DataClass.Instance.OnShipBuildConfirm.OnAction -= OnStateChange;
		DataClass.Instance.OnShipUnlockComplete.OnAction -= OnShipUnlock;
		DataClass.Instance.OnTechUpdate.OnAction -= UpdateUI;
		UIShipBuildFilter.OnFilterChange.OnAction -= OnFilterChange;

	}

	void OnStateChange (string id)
	{
		// This refreshes only when the event concerns the ship type under the selection. Nothing
		// is refreshed when _selectNum is not a valid index into the filtered list.
		if (_selectNum >= 0 && _selectNum < GetFilteredList().Count && StarShipData.dict[id].shipId == GetFilteredList()[_selectNum].id)
			UpdateUI ();
	}

	void OnPartBuild(string id)
	{
		UpdateUI();
	}

	void OnShipUnlock(string id)
	{

	}

	private void UpdateUI ()
	{
		// Nothing changes when the selection lies outside the filtered list, as with an empty
		// list.
		if (_selectNum < 0 || _selectNum >= GetFilteredList().Count) return;
		StarShipConst ssc = GetFilteredList()[_selectNum];
		UserData ud = DataClass.Instance.userData;

		shipProp.UpdateUI(ssc);

		string idStr = string.Empty;
		// Besides the state, idStr receives an id that case -4 reads as a parts key and lockDetail
		// uses for -3 and -4. State 1 means buildable; 0 and the negative states pick other tabs.
		switch(ssc.GetShipUnlockState(out idStr))
		{
			case 1:
			// A build in progress takes precedence over a finished build awaiting confirmation.
			// Only an idle type shows the cost tab.
			if (StarShipData.buildingDict.ContainsKey(ssc.id))
			{
				stateTab.TabSelect(1);
				// buildingDict maps the type id to the building ship's uid. Its timer record is
				// keyed "build-"+uid, as created in Callback_SelectBluePrint.
				var build = ud.GetBuildRecord("build-"+StarShipData.buildingDict[ssc.id]);
				timeGauge.InitWithBuildRecord (build);
			}
			else if (StarShipData.buildingCompleteDic.ContainsKey(ssc.id))
			{
				stateTab.TabSelect(4);
			}
			else
			{
				stateTab.TabSelect(0);
				buildCost.Cost = ssc.buildCost;
			}
			break;
			case 0:
			stateTab.TabSelect(5);
			break;
			case -2:
			case -1:
			stateTab.TabSelect(2);
			break;
			case -3:
			stateTab.TabSelect(3);
			// A previous ship is required here, so no icon is shown.
			reqTechIcon.sprite = null;
			reqTechText.text = Localization.Get("unlockPrevFirst").ToUpper();
			break;
			case -4:
			stateTab.TabSelect(3);
			reqTechIcon.sprite = ConstData<PartsConst>.dict[idStr].partsIconRsc.Load<Sprite>("parts");
			reqTechText.text = string.Format(Localization.Get("partsRequire"),Localization.Get(ConstData<PartsConst>.dict[idStr].partsName).ToUpper());
			break;
			case -5:
			stateTab.TabSelect(3);
			reqTechIcon.sprite = ConstData<TechConst>.dict[ssc.techType.ToString()].techIconSprite;
			// The ship's techType selects both the icon and the level read from unlockCond.
			reqTechText.text = string.Format(Localization.Get("levelRequire").ToUpper(),ssc.unlockCond.GetReqLevel(ssc.techType));
			break;
		}
	}

	private void UpdatePageSlot(UIShipBuildEntity slot, int pageNum)
	{
		// Out-of-range pages hide the slot. For example, page -1 left of the first ship hides slot
		// 0.
		if(pageNum<0 || pageNum>=GetFilteredList().Count)
		{
			slot.gameObject.SetActive(false);
			return;
		}
		// Each slot is turned to its page's angle around Y. For example, page 3 with a snapAngle
		// of 30 gets 90.
		slot.transform.localEulerAngles = new Vector3(0, pageNum * dragControl.snapAngle,0);
		slot.Init(GetFilteredList()[pageNum].id);
		slot.gameObject.SetActive(true);
	}

	private void OnPageChange (int num)
	{
		// With an empty filtered list, the selection, slots and tabs stay as they were.
		if(GetFilteredList().Count==0)
			return;

		_selectNum = num;

		if (_selectNum < 0 || _selectNum >= GetFilteredList().Count)
		{
			_currentShipConst = null;
		}
		else
		{
			_currentShipConst = GetFilteredList()[_selectNum];
		}

		// Full refill: hide the spare and place the previous, selected and next pages.
		if (_oldPage == -1)
		{

			shipSlotList[3].gameObject.SetActive(false);
			UpdatePageSlot(shipSlotList[0], _selectNum-1);
			UpdatePageSlot(shipSlotList[1], _selectNum);
			UpdatePageSlot(shipSlotList[2], _selectNum+1);
		}
		else
		{
			DCUtility.soundPopAtOrigin("tick");
			UIShipBuildEntity toRotateFirstEntity = shipSlotList[0];
			UIShipBuildEntity toRotateLastEntity = shipSlotList[3];

			// Moving back: the spare at [3] takes the new previous page and goes to the front. Old
			// [0] becomes the selected slot, and old [2] becomes the spare.
			if (_selectNum < _oldPage)
			{
				shipSlotList.Remove(toRotateLastEntity);

				UpdatePageSlot(toRotateLastEntity, _selectNum-1);

				shipSlotList.Insert(0, toRotateLastEntity);
			}
			else if (_selectNum > _oldPage)
			{
				UpdatePageSlot(shipSlotList[3], _selectNum+1);

				shipSlotList.Remove(toRotateFirstEntity);
				shipSlotList.Add(toRotateFirstEntity);
			}
		}
			
		_oldPage = _selectNum;

		UpdateUI();
		// The statics above are set before this event, so listeners see the new selection.
		onPageChange.doAction();
	}

	public void ButtonAct_lockDetail ()
	{
		StarShipConst ssc = GetFilteredList()[_selectNum];
		UserData ud = DataClass.Instance.userData;

		string idStr = string.Empty;
		// Routes to what blocks the ship. States -5 and -4 set UIPartBuild's category and focus
		// and open UISub tab 0, while -3 selects the build slot named by idStr.
		switch (ssc.GetShipUnlockState(out idStr))
		{
			case -5:
			UIPartBuild._categoryNum = 0;
			UIPartBuild.focusPartsId = ssc.techType.ToString();
			UISub.Instance.ButtonAct_tabSelect(0);
			break;
			case -4:
			UIPartBuild._categoryNum = ConstData<PartsConst>.dict[idStr].categoryNum;
			UIPartBuild.focusPartsId = idStr;
			UISub.Instance.ButtonAct_tabSelect(0);
			break;
			case -3:
			UIShipBuildList.Instance.SelectBuildSlotById(idStr);
			break;
		}
	}

	public void ButtonAct_Build()
	{
		StarShipConst ssc = GetFilteredList()[_selectNum];
		UserData ud = DataClass.Instance.userData;
		UIShipBuildDialogue dialogueCompo = MenuProvider.Instance.InstanceMenu("MenuShipBuildDialogue","UIAnchor").GetComponent<UIShipBuildDialogue>();
		// Choosing 0 in this dialogue leads on to blueprint selection in Callback_ButtonBuild.
		dialogueCompo.Init(ssc,Callback_ButtonBuild);
	}

	public void ButtonAct_BuildComplete()
	{
		StarShipConst ssc = GetFilteredList()[_selectNum];
		// Acts only when this type has a finished build awaiting confirmation, and passes that
		// build's uid on.
		if (StarShipData.buildingCompleteDic.ContainsKey(ssc.id)==false) return;
		DCUtility.soundPopAtOrigin("upgrade");
		DataClass.Instance.BuildConfirmShip(StarShipData.buildingCompleteDic[ssc.id]);
	}

	public void ButtonAct_Skip ()
	{
		MenuDialogueTimeSkip dialogueCompo = MenuProvider.Instance.InstanceMenu("MenuDialogueTimeSkip","UIAnchor").GetComponent<MenuDialogueTimeSkip>();
		// The buildingDict lookup throws KeyNotFoundException unless the selected type is
		// building.
		dialogueCompo.Init(TimerBuildRecord.GetTimerRecord("build-"+StarShipData.buildingDict[GetFilteredList()[_selectNum].id]),null);
	}

	private void Callback_ButtonBuild (int selectNum)
	{
		if(selectNum == 0)
		{
			UIBluePrintSelect compo = MenuProvider.Instance.InstanceMenu("MenuBluePrintSelect","UIAnchor").GetComponent<UIBluePrintSelect>();
			compo.Init(Localization.Get("selectBluePrint").ToUpper(),Callback_SelectBluePrint);
			DCUtility.soundPopAtOrigin("build");
		}
	}

	private void Callback_SelectBluePrint(int selectNum, int selectBluePrint)
	{
		UserData ud = DataClass.Instance.userData;
		StarShipConst ssc = GetFilteredList()[_selectNum];
		// Choosing 0 creates the ship in the Building state and registers it in StarShipData.dict,
		// buildingDict and ud.shipList, then starts its timer.
		if(selectNum == 0)
		{
			StarShipData sd = new StarShipData(ssc,selectBluePrint);

			sd.upgradeTargetId = sd.shipId; 
			UnityEngine.Debug.Log ("sd.shipId:" + sd.shipId);
			sd.upgradeBlueprintType = selectBluePrint;
			// The start time is stored as an OLE Automation date of local time.
			sd.upgradeStartTime.Val = System.DateTime.Now.ToOADate();


			sd.state = ShipState.Building;
			StarShipData.dict[sd.shipUId] = sd;
			// Keyed by type, so one build per type is tracked at a time. Add throws if the type
			// already has an entry.
			StarShipData.buildingDict.Add(ssc.id,sd.shipUId);
			ud.shipList.Add(sd);
			// The timer id must match the "build-"+uid key read by UpdateUI and ButtonAct_Skip.
			// The blueprint number travels as the string argument.
			TimerBuildRecord.AddTimer("build-"+sd.shipUId,ssc.buildDuration,"BuildCompleteShip",selectBluePrint.ToString());

			// Counts builds per type, starting at 1.
			if(ud.buildCount.ContainsKey(ssc.id))
			{
				ud.buildCount[ssc.id]++;
			}
			else
			{
				ud.buildCount[ssc.id] = 1;
			}
			// UpdateUI now finds the type in buildingDict and shows the progress tab with its
			// timer.
			UpdateUI();
			DCUtility.soundPopAtOrigin("build");
			DataClass.Instance.OnShipBuildStart.doAction(sd.shipUId);

			DataClass.Instance.SaveUserData();

		}
		else
		{
			// Any other choice passes the build cost to AddCost.
			DataClass.Instance.userData.AddCost(ssc.buildCost);
		}
	}

	public void ButtonAct_Unlock ()
	{
		StarShipConst ssc = GetFilteredList()[_selectNum];
		MenuDialogueCost compo = MenuProvider.Instance.InstanceMenu("MenuDialogueCost","UIAnchor").GetComponent<MenuDialogueCost>();
		compo.Init(Localization.Get("unlockShip").ToUpper(),Localization.Get("unlock").ToUpper(),Localization.Get("cancel").ToUpper(),ssc.unlockCost,Callback_Unlock);
	}

	private void Callback_Unlock (int selectNum)
	{
		if(selectNum == 0)
		{
			// Unlocking records the id. The event raised afterwards lets a UIShipBuildEntity
			// showing this type reload its model.
			DataClass.Instance.userData.unlockedItemList.Add(GetFilteredList()[_selectNum].id);
			UpdateUI();
			DataClass.Instance.OnShipUnlockComplete.doAction(GetFilteredList()[_selectNum].id);
			DCUtility.soundPopAtOrigin("get");
			DataClass.Instance.SaveUserData();
		}
	}

	void OnShipBuildComplete (string id)
	{
		if(StarShipData.dict[id].shipId == GetFilteredList()[_selectNum].id)
		{
			UpdateUI();
		}
	}

	[Serializable]
	public struct ShipProp
	{
		public TextMesh shipLevelText;
		public UnityEngine.UI.Text shipNameText;
		public TextMesh shipDescText;
		public TextMesh atkText;
		public TextMesh defText;
		public TextMesh evadeText;
		public TextMesh supplyText;
		public TextMesh weaponNumText;
		public TextMesh addonNumText;
		public TextMesh crewNumText;
		public TextMesh thrusterText;
		public GameObject quantityAnchor;
		public TextMesh shipQuantityText;

		public void UpdateUI (StarShipConst shipConst)
		{
			shipNameText.text = Localization.Get(shipConst.shipDefaultName);
			shipDescText.text = Localization.Get(shipConst.shipDesc);
			weaponNumText.text = shipConst.slotNumWeapon.ToString();
			addonNumText.text = shipConst.slotNumAddon.ToString();
			crewNumText.text = shipConst.slotNumCrew.ToString();
			thrusterText.text = shipConst.slotNumThruster.ToString();
			atkText.text = shipConst.atk.ToString();
			defText.text = shipConst.def.ToString();
			evadeText.text = shipConst.evade.ToString();
			supplyText.text = shipConst.reqSupply.ToString();
			int shipUnlockState = shipConst.GetShipUnlockState();
			int buildLevel = BuildTreeConst.GetBuildLevel(shipConst.id);
			// The level text is one-based, so a build level of 0 shows 1.
			shipLevelText.text = (buildLevel+1).ToString();
			int shipQuantity = DataClass.Instance.userData.GetShipTypeQuantity(shipConst.shipType);
			// Quantity is shown only when at least one ship of the type is owned and the unlock
			// state is above 0.
			if(shipQuantity > 0 && shipConst.GetShipUnlockState() > 0)
			{
				quantityAnchor.SetActive(true);
				shipQuantityText.text = shipQuantity.ToString();
			}
			else
			{
				quantityAnchor.SetActive(false);
			}
		}
	}

	private struct ListCollect
	{
		public List<StarShipConst> canBuildList;
		public List<StarShipConst> lockedList;
	}
}
