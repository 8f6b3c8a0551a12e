/*
 * Drives the ship build tree panel for one build id. It lays out the tree's nodes and link lines
 * according to the tree's layout type and shows the state of the selected ship: locked,
 * unlockable, building, built or ready to build. It also handles the unlock, build, skip and
 * confirm buttons. Init loads the BuildTreeConst, restores the last selected slot, refreshes
 * layout and panel, and subscribes to build events that OnDisable removes. Building goes through
 * two dialogs, the build dialog and then a blueprint selection, whose callback creates the ship
 * data, registers it as building, starts a timer and saves.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIShipBuildTree : MonoBehaviour {
	public UIShipBuildTreeEntity[] buildTreeEntity;					// BuildObject
	public Transform[] buildLinkLine;								// BuildLine
	
	public UIShipBuild shipBuild;
	
	/// <summary>
	/// Positions captured in Awake, so each layout can restore or interpolate from the scene's
	/// original placement.
	/// </summary>
	List<Vector3> buildTreePos;
	List<Vector3> buildLinkPos;
	
	public DCTab stateTab;											// UIBuildTree_NoneSelect, UIBuildTree_Lock, UIBuildTree_Unlock, UIBuildTree_BuildComplete
	public DCCostArrayUI buildCost;
	public DCCostArrayUI unlockCost;
	
	// Unlock/Build condition 일 때,
	public TextMesh reqTechText;
	public SpriteRenderer reqTechIcon;
	
	// Build complete 일 때 
	public DCTab selectTab;
	
	// Dynamic 
	public string _buildId;
	/// <summary>
	/// Index into btc.buildTreeList of the ship shown in the detail panel.
	/// </summary>
	public int _currentSelect;
	
	public UITimeGauge timeGauge;
	
	
	BuildTreeConst btc;
	
	
	
	
	void Awake() {
		buildTreePos = new List<Vector3>();
		buildLinkPos = new List<Vector3>();
		
		for (int i = 0; i < buildTreeEntity.Length; i++) {
			buildTreePos.Add(buildTreeEntity[i].transform.localPosition);
		}
		for (int i = 0; i < buildLinkLine.Length; i++) {
			buildLinkPos.Add(buildLinkLine[i].transform.localPosition);
		}
	}
	
	void OnEnable() {
		// With no category chosen there is nothing to show; otherwise the tree is rebuilt every
		// time the panel is enabled.
		if (string.IsNullOrEmpty(UIShipCategory.buildId)) return;
		Init(UIShipCategory.buildId);
	}
	
	public void Init(string buildId) {
		_buildId = buildId;
		
		// Reopens on the slot UIShipBuild last recorded for this tree, or on the first ship if
		// none is recorded.
		if (UIShipBuild.lastPage != null && UIShipBuild.lastPage.ContainsKey(_buildId)) {
			_currentSelect = UIShipBuild.lastPage[_buildId];
		}
		else {
			_currentSelect = 0;
		}
		
		btc = ConstData<BuildTreeConst>.dict[_buildId];
		
		UpdateBuildTree();
		UpdateUI();
		selectTab.TabSelect(_currentSelect);
		
		// Paired with the removal in OnDisable, so each enable cycle adds one subscription. Build
		// completion and build confirmation both go to the same handler.
		DataClass.Instance.OnShipBuildComplete.OnAction += OnShipBuildComplete;
		DataClass.Instance.OnShipBuildConfirm.OnAction += OnShipBuildComplete;
	}
	
	void OnDisable() {
		DataClass.Instance.OnShipBuildComplete.OnAction -= OnShipBuildComplete;
		DataClass.Instance.OnShipBuildConfirm.OnAction -= OnShipBuildComplete;
	}
	
	public void UpdateUI(string buildId) {
		_buildId = buildId;
		btc = ConstData<BuildTreeConst>.dict[_buildId];
		UpdateUI();
	}
	
	public void UpdateUI() {
		if (string.IsNullOrEmpty(_buildId))
			return;
		
		StarShipConst shipConst = ConstData<StarShipConst>.dict[btc.buildTreeList[_currentSelect].myId];
		UserData userData = DataClass.Instance.userData;
		
		// An unlocked ship shows, in this order of checks: building (with a timer from the build
		// record keyed "build-" plus its unique id), build complete, or the blueprint view with
		// its build cost.
		if (userData.unlockedItemList.Contains(shipConst.id)) {	
			if (StarShipData.buildingDict.ContainsKey(shipConst.id)) {
				stateTab.TabSelect((int)BuildTreeState.BUILDING);
				
				BuildRecordData buildRecord = userData.GetBuildRecord("build-" + StarShipData.buildingDict[shipConst.id]);
				timeGauge.InitWithBuildRecord(buildRecord);
			}
			else if (StarShipData.buildingCompleteDic.ContainsKey(shipConst.id)) {	
				stateTab.TabSelect((int)BuildTreeState.BUILD_COMP);
			}
			else {
				stateTab.TabSelect((int)BuildTreeState.BLUE_PRINT);
				buildCost.Cost = shipConst.buildCost;
			}
		}
		else {	
			
			// Unlocking needs three things: the unlock condition met, the previous tree item
			// unlocked, and an empty result from GetLockItemAtFirst over preEquipParts.
			string unlockedItem = userData.GetLockItemAtFirst(shipConst.preEquipParts);
			if (shipConst.unlockCond.IsUnlockable() && userData.IsPrevItemUnlocked(shipConst.id) && string.IsNullOrEmpty(unlockedItem)) {
				stateTab.TabSelect((int)BuildTreeState.UNLOCK);
				unlockCost.Cost = shipConst.unlockCost;
			}
			else {	
				stateTab.TabSelect((int)BuildTreeState.CANT_UNLOCK);
				
				// The reason shown follows the first failing check. A tech-level failure shows the
				// tech icon and required level, a blocking item shows that part's icon and name,
				// and otherwise a text asks to unlock the previous ship; that text has no icon, so
				// it sits further left.
				if (!shipConst.unlockCond.IsUnlockable()) {
					reqTechText.transform.localPosition = new Vector3(-132f, 0f, 0f);
					reqTechIcon.sprite = ConstData<TechConst>.dict[shipConst.techType.ToString()].techIconSprite;
					reqTechText.text = string.Format(Localization.Get("levelRequire").ToUpper(), shipConst.unlockCond.GetReqLevel(shipConst.techType));
				}
				else if (!string.IsNullOrEmpty(unlockedItem)) {
					reqTechText.transform.localPosition = new Vector3(-132f, 0f, 0f);
					reqTechIcon.sprite = ConstData<PartsConst>.dict[unlockedItem].partsIconRsc.Load<Sprite>("parts");
					reqTechText.text = Localization.Get(ConstData<PartsConst>.dict[unlockedItem].partsName).ToUpper();
				}
				else {
					reqTechText.transform.localPosition = new Vector3(-237f, 0f, 0f);
					reqTechIcon.sprite = null;
					reqTechText.text = Localization.Get("unlockPrevFirst").ToUpper();
				}
			}
		}
	}
	
	void OnShipUnlockComplete(string shipId) {
		UpdateBuildTree();
	}
	
	void UpdateBuildTree() {
		if (string.IsNullOrEmpty(_buildId))
			return;
		
		// Type 0 uses every node and line at its scene position, so buildTreeList needs at least
		// as many entries as buildTreeEntity.
		if (btc.buildType == 0) {
			for (int i = 0; i < buildTreeEntity.Length; i++) {
				buildTreeEntity[i].transform.localPosition = buildTreePos[i];
				buildTreeEntity[i].gameObject.SetActive(true);
				buildTreeEntity[i].Init(btc.buildTreeList[i].myId);
			}
			for (int i = 0; i < buildLinkLine.Length; i++) {
				buildLinkLine[i].transform.localPosition = buildLinkPos[i];
				buildLinkLine[i].gameObject.SetActive(true);
			}
		}
		else if (btc.buildType == 1) {
			
			// Type 1 keeps nodes 0-2 and moves nodes 3 and 4 to the midpoint between their slot
			// and the slot two further on: node 3 sits between positions 3 and 5, and node 4
			// between 4 and 6. The rest are hidden, and seven captured positions are needed.
			for (int i = 0; i < 3; i++) {
				buildTreeEntity[i].transform.localPosition = buildTreePos[i];
				buildTreeEntity[i].gameObject.SetActive(true);
				buildTreeEntity[i].Init(btc.buildTreeList[i].myId);
			}
			for (int i = 3; i < 5; i++) {
				buildTreeEntity[i].transform.localPosition = Vector3.Lerp(buildTreePos[i], buildTreePos[i + 2], 0.5f);
				buildTreeEntity[i].gameObject.SetActive(true);
				buildTreeEntity[i].Init(btc.buildTreeList[i].myId);
			}
			for (int i = 5; i < buildTreeEntity.Length; i++) buildTreeEntity[i].gameObject.SetActive(false);
			
			
			for (int i = 0; i < 2; i++) {
				buildLinkLine[i].transform.localPosition = buildLinkPos[i];
				buildLinkLine[i].gameObject.SetActive(true);
			}
			for (int i = 0; i < 2; i++) {
				buildLinkLine[i + 4].transform.localPosition = Vector3.Lerp(buildLinkPos[(i * 2) + 2], buildLinkPos[(i * 2) + 3], 0.5f);
				buildLinkLine[i + 4].gameObject.SetActive(true);
			}
			for (int i = 2; i < 4; i ++)
				buildLinkLine[i].gameObject.SetActive(false);
		}
		else if (btc.buildType == 2) {
			// Type 2 is a three-node chain with two lines; the other nodes and lines are hidden.
			for (int i = 0; i < 3; i++) {
				buildTreeEntity[i].transform.localPosition = buildTreePos[i];
				buildTreeEntity[i].gameObject.SetActive(true);
				buildTreeEntity[i].Init(btc.buildTreeList[i].myId);
			}
			for (int i = 3; i < buildTreeEntity.Length; i++) buildTreeEntity[i].gameObject.SetActive(false);
			
			for (int i = 0; i < 2; i++) {
				buildLinkLine[i].transform.localPosition = buildLinkPos[i];
				buildLinkLine[i].gameObject.SetActive(true);
			}
			for (int i = 2; i < buildLinkLine.Length; i++)
				buildLinkLine[i].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Tapping a node also turns the build page and refreshes the detail panel, whereas the int
	/// overload only moves the highlight.
	/// </summary>
	public void SelectSlot(UIShipBuildTreeEntity treeEntity) {
		_currentSelect = treeEntity.treeNum;
		
		selectTab.TabSelect(_currentSelect);
		shipBuild.ChangePage(_currentSelect);
		UpdateUI();
	}
	
	public void SelectSlot(int num) {
		_currentSelect = num;
		
		selectTab.TabSelect(_currentSelect);
	}
	
	
	// STATE = BLUE_PRINT
	public void ButtonAct_Build() {
		StarShipConst shipConst = ConstData<StarShipConst>.dict[btc.buildTreeList[_currentSelect].myId];
		UserData userData = DataClass.Instance.userData;
		
		// Opens the build dialog, whose answer goes to Callback_ButtonBuild.
		UIShipBuildDialogue dlg = MenuProvider.Instance.InstanceMenu("MenuShipBuildDialogue", "UIAnchor").GetComponent<UIShipBuildDialogue>();
		dlg.Init(shipConst, Callback_ButtonBuild);
	}
	
	// STATE = BUILD_COMPLETE
	public void ButtonAct_BuildComplete() {
		StarShipConst shipConst = ConstData<StarShipConst>.dict[btc.buildTreeList[_currentSelect].myId];
		
		// Only ships in the completed set can be confirmed, and the value stored for this ship is
		// what BuildConfirmShip receives.
		if (!StarShipData.buildingCompleteDic.ContainsKey(shipConst.id))
			return;
		
		DCUtility.soundPopAtOrigin("upgrade");
		DataClass.Instance.BuildConfirmShip(StarShipData.buildingCompleteDic[shipConst.id]);
	}
	
	public void ButtonAct_Skip() {
		// The timer key is built the same way Callback_SelectBluePrint registered it: "build-"
		// plus the unique id taken from buildingDict.
		TimerBuildRecord.CompleteTimer("build-" + StarShipData.buildingDict[btc.buildTreeList[_currentSelect].myId]);
	}
	
	
	void Callback_ButtonBuild(int selectNum) {
		// Answer 0 goes on to blueprint selection, and any other answer ends the flow here.
		if (selectNum == 0) {
			UIBluePrintSelect dlg = MenuProvider.Instance.InstanceMenu("MenuBluePrintSelect", "UIAnchor").GetComponent<UIBluePrintSelect>();
			dlg.Init(Localization.Get("selectBluePrint").ToUpper(), Callback_SelectBluePrint);

			DCUtility.soundPopAtOrigin("build");
		}
	}

	void Callback_SelectBluePrint(int selectNum, int selectBluePrint)
	{
		UserData userData = DataClass.Instance.userData;
		StarShipConst shipConst = ConstData<StarShipConst>.dict[btc.buildTreeList[_currentSelect].myId];

		// On confirm, a new ship in Building state records its own id as upgrade target, the
		// chosen blueprint, and the start time as an OLE Automation date.
		if (selectNum == 0) {
			StarShipData shipData = new StarShipData(shipConst, selectBluePrint);
			shipData.upgradeTargetId = shipData.shipId;
			shipData.upgradeBlueprintType = selectBluePrint;
			shipData.upgradeStartTime.Val = System.DateTime.Now.ToOADate();
			shipData.state = ShipState.Building;
			
			// The ship goes into the global dict, the building index keyed by ship id, and the
			// user's ship list. buildingDict.Add throws on a ship id already there; the panel only
			// offers Build when the id is absent.
			StarShipData.dict[shipData.shipUId] = shipData;
			StarShipData.buildingDict.Add(shipConst.id, shipData.shipUId);
			userData.shipList.Add(shipData);
			
			// The "build-" plus unique id key ties this timer to UpdateUI's build record and to
			// ButtonAct_Skip. The blueprint number travels as the timer's string argument.
			TimerBuildRecord.AddTimer("build-" + shipData.shipUId, shipConst.buildDuration, "BuildCompleteShip", selectBluePrint.ToString());
			
			// Counts builds per ship id, starting at 1 on the first build.
			if (userData.buildCount.ContainsKey(shipConst.id))
				userData.buildCount[shipConst.id]++;
			else	userData.buildCount[shipConst.id] = 1;
			
			UpdateUI();
			DCUtility.soundPopAtOrigin("build");

			DataClass.Instance.SaveUserData();
		}
		else {
			// Any other answer adds the build cost back to the user through AddCost.
			DataClass.Instance.userData.AddCost(shipConst.buildCost);
		}
	}
	
	// STATE = UNLOCK
	public void ButtonAct_Unlock() {
		StarShipConst shipConst = ConstData<StarShipConst>.dict[btc.buildTreeList[_currentSelect].myId];

		MenuDialogueCost dlg = MenuProvider.Instance.InstanceMenu("MenuDialogueCost", "UIAnchor").GetComponent<MenuDialogueCost>();
		dlg.Init(Localization.Get("unlockShip").ToUpper(), Localization.Get("unlock").ToUpper(), Localization.Get("cancel").ToUpper(), shipConst.unlockCost, Callback_Unlock);
	}
	
	void Callback_Unlock(int selectNum) {
		if (selectNum == 0) {
			// The ship id joins the unlocked list, then the panel and node states refresh before
			// other listeners are notified and the data is saved.
			DataClass.Instance.userData.unlockedItemList.Add(btc.buildTreeList[_currentSelect].myId);
			UpdateUI();
			UpdateBuildTree();
			
			DataClass.Instance.OnShipUnlockComplete.doAction(btc.buildTreeList[_currentSelect].myId);
			DCUtility.soundPopAtOrigin("get");
			DataClass.Instance.SaveUserData();
		}
	}
	
	
	void OnShipBuildComplete(string id) {
		// The id is a unique ship id looked up in StarShipData.dict, and events for ships other
		// than the selected one are ignored.
		if (StarShipData.dict[id].shipId == btc.buildTreeList[_currentSelect].myId) {
			UpdateUI();
		}
	}
}
