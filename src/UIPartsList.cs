/*
 * Lets the player pick a part for one entry of a ship's part list, and equip, unequip, build or
 * unlock it. The static Init sets the filter and the target list and index before the menu opens.
 * OnEnable then loads the filtered parts, preselects the part currently in the target entry, and
 * turns to its page. UpdatePage draws the slots, a mark for the selection and a mark for the
 * equipped part. UpdateDescPage then picks tab pages from the unlock state and stock count. Equip
 * and Unequip edit the target list and the item counts together, refresh UIShipSlotAssign and send
 * "BACK". _stateNum switches between the list and the build detail, which BackEvent closes before
 * leaving.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class UIPartsList : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the most recently awakened instance.
	/// </summary>
	public static UIPartsList	Instance;
	
	public UIPartsSlot[]		slots;
	public DCTab				stateTab;
	public UIPartDetail			partsDetail;

	public TextMesh				titleText;
	public TextMesh				pageText;
	public GameObject			selectMarkObj;
	public GameObject			prevSelectMarkObj;

	public DCTab				descTab;
	public DCTab				buildBtnTab;
	public DCTab				btnTab;
	public DCTab				descStateTab;

	public SpriteRenderer		partsSpr;	
	public TextMesh				partsNameText;
	public TextMesh				partsQuantityText;
	public Text					partsDescText;
	public DCCostArrayUI		partsUnlockCostUI;
	public SpriteRenderer		unlockReqTechSpr;
	public TextMesh				unlockReqTechText;
	
	public GameObject			nextBtnObj;
	public GameObject			prevBtnObj;

	/// <summary>
	/// These three filters are passed to GetAvailablePartsList on enable and after an unlock.
	/// </summary>
	public static PartsSlotType		_filterType;
	public static StarShipConst		_filterShipConst;
	public static bool				_showOnlyExistParts;

	List<string>				_partsList;
	int							_currentPageNum;
	int							_maxPageNum;

	public static int			_stateNum;					// 0 = list / 1 = build detail

	/// <summary>
	/// The selection is the highlighted entry; the previous selection is the part that was in the
	/// target entry when Init ran.
	/// </summary>
	public static string		_currentSelectedParts	= null;
	public static string		_prevSelectedParts		= null;
	/// <summary>
	/// Equip and Unequip overwrite the element at _targetListIndex in this list directly.
	/// </summary>
	public static List<string>	_targetList;
	public static int			_targetListIndex;

	void Awake() {
		Instance			= this;
	}

	public static void Init(PartsSlotType filterType, StarShipConst filterShipConst, bool showOnlyExistParts, List<string> targetList, int targetListIndex) {
		_filterType 			= filterType;
		_filterShipConst		= filterShipConst;
		_showOnlyExistParts		= showOnlyExistParts;
		_currentSelectedParts 	= null;
		// The target entry is read here, so the index must be in range of the list.
		_prevSelectedParts		= targetList[targetListIndex];
		_targetList				= targetList;
		_targetListIndex		= targetListIndex;

	}

	private void OnEnable() {
		_stateNum				= 0;
		// Each opening starts in list state.
		stateTab.TabSelect(_stateNum);
		
		_partsList				= DataClass.Instance.GetAvailablePartsList(_filterType, _filterShipConst, _showOnlyExistParts);
		// The first part is the default selection, but it is replaced below when a part was
		// already equipped.
		_currentSelectedParts	= _partsList.Count > 0 ? _partsList[0] : null;
		_currentPageNum			= 0;
		_maxPageNum				= (_partsList.Count-1) / slots.Length;

		if(!string.IsNullOrEmpty(_prevSelectedParts)) {
			_currentSelectedParts	= _prevSelectedParts;
			// The equipped part's page is its index divided by the slot count: index 9 with 4
			// slots opens page 2. If the part isn't in the list, page 0 shows while the selection
			// stays on that part.
			for(int i=0; i<_partsList.Count; i++) {
				if(_partsList[i] == _currentSelectedParts) {
					_currentPageNum		= i / slots.Length;
					break;
				}
			}
		}

		// Each filter sets its own title; any other value keeps the existing text.
		switch(_filterType) {
		case PartsSlotType.Weapon:
			titleText.text	= "ASSIGN WEAPON PARTS";
			break;
		case PartsSlotType.Addon:
			titleText.text	= "ASSIGN ADDON PARTS";
			break;
		case PartsSlotType.Thruster:
			titleText.text	= "ASSIGN THRUST PARTS";
			break;
		case PartsSlotType.All:
			titleText.text	= "ASSIGN PARTS";
			break;
		default:
			break;
		}
	
		UpdatePage();

		// Subscribed after the first draw and removed in OnDisable.
		DataClass.Instance.OnPartsBuildComplete.OnAction	+= OnPartsBuildComplete;
	}
	
	private void OnDisable() {
		DataClass.Instance.OnPartsBuildComplete.OnAction	-= OnPartsBuildComplete;
	}

	void OnPartsBuildComplete(string partsName) {
		// Only a build finishing for the selected part redraws the details.
		if(_currentSelectedParts == partsName) {
			UpdateDescPage();
		}
	}

	void UpdatePage(bool updateSlot = true) {
		int startIndex			= _currentPageNum * slots.Length;
		int selectIndex			= -1;
		int prevSelectIndex		= -1;
		bool isAnySlotSelected	= string.IsNullOrEmpty(_currentSelectedParts) ? false : true;
		// Drives the second mark, which shows the currently equipped part while browsing.
		bool isAnySlotPrevSelected	= string.IsNullOrEmpty(_prevSelectedParts) ? false : true;

		for(int i=0; i<slots.Length; i++) {
			if(updateSlot) {
				slots[i].Init(startIndex+i >= _partsList.Count ? null : _partsList[startIndex+i]);
			}
			
			if(isAnySlotSelected && startIndex+i < _partsList.Count && _partsList[startIndex+i] == _currentSelectedParts)
				selectIndex		= i;

			if(isAnySlotPrevSelected && startIndex+i < _partsList.Count && _partsList[startIndex+i] == _prevSelectedParts)
				prevSelectIndex		= i;
		}
		
		pageText.text			= string.Format("{0}/{1}", _currentPageNum+1, _maxPageNum+1);
		// Unlike the crew list, page buttons are hidden here rather than disabled.
		prevBtnObj.SetActive(_currentPageNum > 0);
		nextBtnObj.SetActive(_currentPageNum < _maxPageNum);

		if(string.IsNullOrEmpty(_currentSelectedParts)) {
			descTab.TabSelect(1);
		} else {
			descTab.TabSelect(0);
			
			UpdateDescPage();
		}
		
		if(selectIndex >= 0) {
			selectMarkObj.SetActive(true);
			selectMarkObj.transform.position = slots[selectIndex].transform.position;
		} else {
			selectMarkObj.SetActive(false);
		}

		if(prevSelectIndex >= 0) {
			prevSelectMarkObj.SetActive(true);
			prevSelectMarkObj.transform.position = slots[prevSelectIndex].transform.position;
		} else {
			prevSelectMarkObj.SetActive(false);
		}
	}

	void UpdateDescPage() {
		PartsConst		partConst	= ConstData<PartsConst>.dict[_currentSelectedParts];
		partsSpr.sprite				= partConst.partsIconRsc.Load<Sprite>("parts");
		UserData		userData	= DataClass.Instance.userData;
		// A part counts as unlocked only when it is listed in unlockedItemList, and locked parts
		// show as a black silhouette.
		bool			isUnlocked	= userData.unlockedItemList.Contains(_currentSelectedParts);
		
		partsSpr.color				= isUnlocked ? Color.white : Color.black;
		partsNameText.text			= Localization.Get(partConst.partsName);
		partsDescText.text			= string.Format("{0}\n\n<color=yellow>{1}</color>", Localization.Get(partConst.partsDesc).ToUpper(), partConst.GetPartsEffectString());
		if(isUnlocked) {
			descStateTab.TabSelect(0);
			
			partsQuantityText.text	= string.Format("QUANTITY : {0}", userData.GetItemCount(_currentSelectedParts));
			
			// With stock, the build tab is page 0, and the button tab is page 1 for the equipped
			// part or page 0 for others. With no stock, the equipped part still gets button page 1
			// and build page 0, while any other part gets button -1 and build page 1.
			if(userData.GetItemCount(_currentSelectedParts) > 0) {
				buildBtnTab.TabSelect(0);
				
				if(!string.IsNullOrEmpty(_prevSelectedParts) && _currentSelectedParts == _prevSelectedParts)
					btnTab.TabSelect(1);
				else
					btnTab.TabSelect(0);
			} else {
				if(!string.IsNullOrEmpty(_prevSelectedParts) && _currentSelectedParts == _prevSelectedParts) {
					btnTab.TabSelect(1);
					buildBtnTab.TabSelect(0);
				} else {
					btnTab.TabSelect(-1);
					buildBtnTab.TabSelect(1);
				}
			}
		} else {
			buildBtnTab.TabSelect(-1);
			descStateTab.TabSelect(1);
			
			unlockReqTechSpr.sprite		= null;
			// The required tech icon is looked up by the tech type's name.
			TechConst		techConst	= ConstData<TechConst>.dict[partConst.techType.ToString()];
			unlockReqTechSpr.sprite		= techConst.techIconSprite;
			unlockReqTechText.text		= string.Format("LEVEL {0} REQUIRED", partConst.unlockCond.GetReqLevel(partConst.techType));
			
			// The unlock button (page 2) appears only when the unlock condition holds and
			// IsPrevItemUnlocked is true for this part.
			if(partConst.unlockCond.IsUnlockable() && userData.IsPrevItemUnlocked(_currentSelectedParts)) {
				btnTab.TabSelect(2);
				partsUnlockCostUI.Cost	= partConst.unlockCost;
			} else {
				btnTab.TabSelect(-1);
			}
		}
	}

	public void ButtonAct_Equip() {
		UserData userData = DataClass.Instance.userData;

		// Equipping swaps stock: putting B over A with B=2 and A=0 leaves B=1 and A=1, and A's
		// count is created at 0 first if absent.
		if( !string.IsNullOrEmpty(_currentSelectedParts) && userData.GetItemCount(_currentSelectedParts) > 0) {
			string prevParts					= _targetList[_targetListIndex];
			_targetList[_targetListIndex]		= _currentSelectedParts;
			userData.itemCountDict[_currentSelectedParts]--;
			if(!userData.itemCountDict.ContainsKey(prevParts))
				userData.itemCountDict[prevParts]	= 0;
			userData.itemCountDict[prevParts]++;

			// The assignment screen is refreshed before navigating back so it shows the new entry.
			UIShipSlotAssign.Instance.Refresh();
			GameControl.Instance.currentFsm.SendEvent("BACK");
		}
	}

	public void ButtonAct_Unequip() {
		UserData userData = DataClass.Instance.userData;

		// Only the equipped part can be unequipped; its entry becomes an empty string and one unit
		// returns to stock.
		if( !string.IsNullOrEmpty(_prevSelectedParts) && _prevSelectedParts == _currentSelectedParts) {
			string prevParts					= _targetList[_targetListIndex];
			_targetList[_targetListIndex]		= string.Empty;
			if(!userData.itemCountDict.ContainsKey(prevParts))
				userData.itemCountDict[prevParts]	= 0;
			userData.itemCountDict[prevParts]++;

			UIShipSlotAssign.Instance.Refresh();
			GameControl.Instance.currentFsm.SendEvent("BACK");
		}
	}

	public void ButtonAct_BuildPart() {
		UserData userData = DataClass.Instance.userData;

		PartsConst	partsConst		= ConstData<PartsConst>.dict[_currentSelectedParts];

		if(userData.ConsumeCost(partsConst.buildCost)) {
			// The timer is keyed by the part id, the same key ButtonAct_Skip completes, and
			// "BuildCompleteParts" names the completion handler.
			TimerBuildRecord.AddTimer(partsConst.id, partsConst.buildTime, "BuildCompleteParts", null);
			// The first build of a part records 1; later builds add 1.
			if(userData.buildCount.ContainsKey(partsConst.id))
				userData.buildCount[partsConst.id] += 1;
			else
				userData.buildCount[partsConst.id] = 1;

			partsDetail.Refresh();
		} else {
			NotEnoughCredit.PopNotEnoughDlg(partsConst.buildCost);
		}
	}
	
	public void ButtonAct_UnlockItem() {
		UserData userData = DataClass.Instance.userData;

		if(userData.ConsumeCost(ConstData<PartsConst>.dict[_currentSelectedParts].unlockCost)) {
			// The Contains check keeps the unlocked list free of duplicates.
			if(!userData.unlockedItemList.Contains(_currentSelectedParts))
				userData.unlockedItemList.Add(_currentSelectedParts);
			
			// Every build entry under this menu is refreshed so it reflects the new unlock.
			UIPartBuildEntity[] buildEntity = base.gameObject.GetComponentsInChildren<UIPartBuildEntity>();
			for(int i=0; i<buildEntity.Length; ++i) {
				buildEntity[i].Refresh();
			}
			
			_stateNum				= 0;
			// The list is rebuilt because unlocking can change which parts are available. The page
			// count is recomputed, but the current page and the selection are kept.
			_partsList				= DataClass.Instance.GetAvailablePartsList(_filterType, _filterShipConst, _showOnlyExistParts);
			_maxPageNum				= (_partsList.Count-1) / slots.Length;

			UpdatePage();
		} else {
			NotEnoughCredit.PopNotEnoughDlg(ConstData<PartsConst>.dict[_currentSelectedParts].unlockCost);
		}
	}

	public void ButtonAct_Skip() {
		TimerBuildRecord.CompleteTimer(_currentSelectedParts);
	}
	
	public void ButtonAct_StartBuild() {
		// State 1 shows the build detail for the selected part and opens it through its IMenu
		// component.
		_stateNum						= 1;
		stateTab.TabSelect(_stateNum);
		partsDetail.Init(_currentSelectedParts);
		partsDetail.GetComponent<IMenu>().Open();
	}

	public void ButtonAct_CloseDetail() {
		_stateNum						= 0;
		stateTab.TabSelect(_stateNum);
		// Returns to the list and redraws it so stock changes from building appear.
		UpdatePage();
	}

	public void ButtonAct_PrevPage() {
		if(_currentPageNum <= 0)
			_currentPageNum		= 0;
		else
			_currentPageNum--;

		UpdatePage();
	}
	
	public void ButtonAct_NextPage() {
		if(_currentPageNum >= _maxPageNum)
			_currentPageNum		= _maxPageNum;
		else
			_currentPageNum++;

		UpdatePage();
	}

	public void SelectSlot(UIPartsSlot slot) {
		// Only the selection moves; the slots are not re-initialised.
		_currentSelectedParts	= slot._partsId;

		UpdatePage(false);
	}

	void BackEvent() {
		// In the build detail, back closes the detail first; from the list it leaves the menu.
		if(_stateNum > 0) {
			ButtonAct_CloseDetail();
		} else {
			GameControl.Instance.currentFsm.SendEvent("BACK");
		}
	}
}
