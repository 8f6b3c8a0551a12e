/*
 * Shows a paged list of the parts that fit the ship slot type currently chosen in
 * `UIShipHangarAdv`, with a detail pane for the selected part. OnEnable reads the hangar's static
 * ship and slot state, builds the filtered list, and subscribes to build completion and selection
 * changes; OnDisable unsubscribes. `UpdatePage` fills the slot cells for the current page, updates
 * the page controls and calls `UpdateDescPage`. The button handlers build, cancel, unlock or
 * remove parts, change `DataClass.Instance.userData`, save it in most cases, and redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPartsListSub : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static UIPartsListSub Instance;

	/// <summary>
	/// `SelectSlot` sets this to 1; enabling, closing the detail and unlocking set it back to 0.
	/// </summary>
	public int _stateNum = 0;
	
	public UIPartsSlot[] slots;
	
	public DCTab stateTab;
	
	public TextMesh pageText;
	
	public DCTab buildBtnTab;
	public DCTab equipBtnTab;
	public GameObject detachAllBtnObj;

	public GameObject descAnchor;

	public UIPartDetailAdv partDetailUI;
	public DCTab descStateTab;

	public SpriteRenderer partsSpr;
	public TextMesh partsNameText;
	public TextMesh partsQuantityText;
	public Text partsDescText;
	public SpriteRenderer partsSkillSpr;
	public DCCostArrayUI partsUnlockCostUI;
	public SpriteRenderer unlockReqTechSpr;
	public TextMesh unlockReqTechText;

	public Button nextBtnObj;
	public Button prevBtnObj;

	public UIShipHangarAdv shipHangarUI;

	/// <summary>
	/// These filters are static, so every instance shares them; `FilteringItemList` reads them.
	/// </summary>
	public static PartsSlotType _filterType;
	public static StarShipConst _filterShipConst;
	public static bool _showOnlyExistParts = false;

	/// <summary>
	/// The current ship's slot list for the filtered type, where empty entries are free slots. It
	/// drives the assigned marks, the detach-all button and detach-all itself.
	/// </summary>
	public static List<string> _targetList;

	private List<string> _partsList;
	
	private int _currentPageNum;
	private int _maxPageNum;

	/// <summary>
	/// When this equals the current selection, the equip tab is set to 1.
	/// </summary>
	public static string _prevSelectedParts;

	void Awake()
	{
		Instance = this;
	}
	
	void OnEnable()
	{
		_stateNum = 0;
		
		descAnchor.SetActive(false);
		
		_filterType = UIShipHangarAdv._currentSlotType;
		_filterShipConst = ConstData<StarShipConst>.dict[UIShipHangarAdv._currentShipData.shipId];
		_showOnlyExistParts = false;
		
		_targetList = UIShipHangarAdv._currentShipData.GetSlotList(_filterType);
		
		partDetailUI.gameObject.SetActive(false);
		FilteringItemList();

		DataClass.Instance.OnPartsBuildComplete.OnAction += this.OnPartsBuildComplete;

		// Any change of the selected item id redraws the page while this object is enabled.
		UIShipHangarAdv._currentSelectItemId.OnValChange += OnCurrentSelectItemIdChange;
	}

	void OnDisable()
	{
		DataClass.Instance.OnPartsBuildComplete.OnAction -= this.OnPartsBuildComplete;

		UIShipHangarAdv._currentSelectItemId.OnValChange -= OnCurrentSelectItemIdChange;
	}
	
	public void Refresh()
	{
		_filterType = UIShipHangarAdv._currentSlotType;
		
		_targetList = UIShipHangarAdv._currentShipData.GetSlotList(_filterType);
		FilteringItemList();
		UpdatePage();
	}

	void OnCurrentSelectSlotNumChange(int slotNum)
	{
		UpdatePage();
	}

	void OnCurrentSelectItemIdChange(string itemId)
	{
		UpdatePage();
	}
	
	public void FilteringItemList()
	{
		_partsList = DataClass.Instance.GetAvailablePartsList(_filterType, _filterShipConst, _showOnlyExistParts);

		// With no selection, the first listed part becomes selected, or null if the list is empty.
		if(UIShipHangarAdv._currentSelectItemId.Val == null)
		{
			UIShipHangarAdv._currentSelectItemId.Val = (_partsList.Count > 0) ? _partsList[0] : null;
		}

		if(_currentPageNum == -1)
			_currentPageNum = 0;

		// Integer division gives the last page index. With 10 parts and 4 slots, 9/4 = 2, so pages
		// run 0 to 2. With an empty list and 4 slots, -1/4 truncates to 0.
		_maxPageNum = (_partsList.Count-1)/slots.Length;
		
		// Pulls the current page back into range when the list has shrunk.
		_currentPageNum = Mathf.Min(_maxPageNum, _currentPageNum);
	}
	
	private void OnPartsBuildComplete(string partsName)
	{
		if(UIShipHangarAdv._currentSelectItemId.Val == partsName)
		{
			UpdateDescPage();
		}
	}
	
	void UpdatePage(bool updateSlot = true)
	{
		// Page 2 with 4 slots starts at list index 8.
		var startIndex = _currentPageNum*slots.Length;
		
		int currSelectIndex = -1;
		int prevSelectIndex = -1;

		bool isCurrSelectItemID = !string.IsNullOrEmpty(UIShipHangarAdv._currentSelectItemId.Val);
		bool isPrevSelectParts = !string.IsNullOrEmpty(_prevSelectedParts);

		for(var i = 0; i < slots.Length; i++)
		{
			// Cells past the end of the list get a null id, and `UIPartsSlot` hides them. The
			// assigned flag is true when the part already sits in one of the ship's slots.
			if(updateSlot)
				slots[i].Init((startIndex+i >= _partsList.Count)? null : _partsList[startIndex+i],
				              (startIndex+i >= _partsList.Count)? false : _targetList.Contains(_partsList[startIndex+i]));

			if(isCurrSelectItemID && startIndex+i < _partsList.Count && _partsList[startIndex+i] == UIShipHangarAdv._currentSelectItemId.Val)
				currSelectIndex = i;

			if(isPrevSelectParts && startIndex+i < _partsList.Count && _partsList[startIndex+i] == _prevSelectedParts)
				prevSelectIndex = i;
		}
		
		// Shown 1-based, so page 0 of last index 2 reads "1/3".
		pageText.text = string.Format("{0}/{1}", _currentPageNum+1, _maxPageNum+1);
		
		prevBtnObj.interactable = _currentPageNum > 0;
		nextBtnObj.interactable = _currentPageNum < _maxPageNum;
		
		if(!string.IsNullOrEmpty(UIShipHangarAdv._currentSelectItemId.Val))
			UpdateDescPage();

		// The detach-all button is shown only when at least one slot entry is non-empty.
		int partsCount = 0;
		for(int i = 0; i < _targetList.Count; i++)
		{
			if(!string.IsNullOrEmpty(_targetList[i]))
				partsCount++;
		}
		detachAllBtnObj.SetActive(partsCount > 0);
	}
	
	void UpdateDescPage()
	{
		PartsConst partsData = null;
		// Any exception from the lookup, such as an unknown or null id, ends the method and leaves
		// the pane unchanged.
		try {
			partsData = ConstData<PartsConst>.dict[UIShipHangarAdv._currentSelectItemId.Val];
		} catch {
			return;
		}
		
		partsSpr.sprite = partsData.partsIconRsc.Load<Sprite>("parts");
		
		var userData = DataClass.Instance.userData;
		bool isUnlocked = userData.unlockedItemList.Contains(UIShipHangarAdv._currentSelectItemId.Val);
		
		// Locked parts are drawn as a black silhouette.
		partsSpr.color = (isUnlocked) ? Color.white : Color.black;
		
		partsNameText.text = Localization.Get(partsData.partsName).ToUpper();
		
		partsDescText.text = string.Format("{0}\n\n<color=yellow>{1}</color>",
			Localization.Get(partsData.partsDesc).ToUpper(), partsData.GetPartsEffectString());
		
		var skillIcon = partsData.GetSkillIcon();
		partsSkillSpr.gameObject.SetActive(skillIcon != null);
		partsSkillSpr.sprite = skillIcon;
		
		// For an unlocked part, the equip tab is 1 when the selection matches
		// `_prevSelectedParts`. Otherwise it is 0 if the count is above zero and -1 if none are
		// owned.
		if(isUnlocked)
		{
			descStateTab.TabSelect(0);
			partsQuantityText.text = string.Format("QUANTITY : {0}", userData.GetItemCount(UIShipHangarAdv._currentSelectItemId.Val));
			
			buildBtnTab.TabSelect(0);

			if(userData.GetItemCount(UIShipHangarAdv._currentSelectItemId.Val) > 0)
			{
				buildBtnTab.TabSelect(0);

				if(!string.IsNullOrEmpty(_prevSelectedParts) && UIShipHangarAdv._currentSelectItemId.Val == _prevSelectedParts)
				{
					equipBtnTab.TabSelect(1);
				}
				else
				{
					equipBtnTab.TabSelect(0);
				}
			}
			else
			{
				if(!string.IsNullOrEmpty(_prevSelectedParts) && UIShipHangarAdv._currentSelectItemId.Val == _prevSelectedParts)
				{
					equipBtnTab.TabSelect(1);
				}
				else
				{
					equipBtnTab.TabSelect(-1);
				}
			}
		}
		else
		{
			// For a locked part, the pane shows the required tech icon and level. The build tab is
			// 1 with the unlock cost only when the unlock condition holds and the previous item is
			// unlocked.
			descStateTab.TabSelect(1);

			unlockReqTechSpr.sprite = null;
			var techSprite = ConstData<TechConst>.dict[partsData.techType.ToString()].techIconSprite;
			unlockReqTechSpr.sprite = techSprite;
			
			unlockReqTechText.text = string.Format("LEVEL {0} REQUIRED", partsData.unlockCond.GetReqLevel(partsData.techType));
			
			if(partsData.unlockCond.IsUnlockable() && userData.IsPrevItemUnlocked(UIShipHangarAdv._currentSelectItemId.Val))
			{
				buildBtnTab.TabSelect(1);
				equipBtnTab.TabSelect(-1);
				partsUnlockCostUI.Cost = partsData.unlockCost;
			}
			else
			{
				buildBtnTab.TabSelect(-1);
				equipBtnTab.TabSelect(-1);
			}
		}
	}

	public void ButtonAct_Equip()
	{
		var userData = DataClass.Instance.userData;


	}

	public void ButtonAct_Unequip()
	{
		var userData = DataClass.Instance.userData;
	}

	public void ActionDisassemblePart()
	{
		var userData = DataClass.Instance.userData;

		// Returns when the selection has no count entry; otherwise the stored count drops by one
		// and the page redraws.
		if(!userData.itemCountDict.ContainsKey(UIShipHangarAdv._currentSelectItemId.Val))
			return;

		userData.itemCountDict[UIShipHangarAdv._currentSelectItemId.Val] -= 1;
		UpdatePage();
	}

	public void ActionDisassemblePart(StarShipData shipData, PartsSlotType slotType, int slotIndex)
	{
		// Returns for a null ship, an index past the end of the slot list, or a slot that is
		// already empty.
		if(shipData == null)
			return;
		
		var partsList = shipData.GetSlotList(slotType);
		
		if(slotIndex >= partsList.Count)
			return;
		
		if(string.IsNullOrEmpty(partsList[slotIndex]))
			return;

		partsList[slotIndex] = string.Empty;

		// Weapon and thruster slots are also detached through the hangar view.
		if(slotType == PartsSlotType.Weapon || slotType == PartsSlotType.Thruster)
		{
			shipHangarUI.DetachPartsAndNoPartDataWrite(slotType, slotIndex);
		}
		
		shipHangarUI.UpdateAssignDescPage();
		
		UpdatePage();
	}

	public void ButtonAct_BuildPart()
	{
		var userData = DataClass.Instance.userData;
		var partsData = ConstData<PartsConst>.dict[UIShipHangarAdv._currentSelectItemId.Val];
		
		// `ConsumeCost` reports whether payment succeeded. On success, a build timer is keyed by
		// part id with the callback name "BuildCompleteParts", and the build count rises, starting
		// at 1 for a new entry.
		if(userData.ConsumeCost(partsData.buildCost))
		{
			
			TimerBuildRecord.AddTimer(partsData.id,
			                          partsData.buildTime,
			                          "BuildCompleteParts");
			
			if(userData.buildCount.ContainsKey(partsData.id))
				userData.buildCount[partsData.id]++;
			else
				userData.buildCount[partsData.id] = 1;
			
			partDetailUI.Refresh();
			
			DCUtility.soundPopAtOrigin("build");
			
			DataClass.Instance.SaveUserData();
		}
		else
		{
			NotEnoughCredit.PopNotEnoughDlg(partsData.buildCost);
		}
	}
	
	public void ButtonAct_CancelPart()
	{
		var userData = DataClass.Instance.userData;
		var partsData = ConstData<PartsConst>.dict[UIShipHangarAdv._currentSelectItemId.Val];
		
		// Returns when nothing is being built. Otherwise the build cost is refunded, the count
		// drops by one and the timer is cancelled.
		if(!userData.buildCount.ContainsKey(partsData.id)
		   || userData.buildCount[partsData.id] == 0)
			return;
		
		userData.AddCost(partsData.buildCost);
		
		var buildData = TimerBuildRecord.GetTimerRecord(partsData.id);
		
		userData.buildCount[partsData.id]--;
		
		TimerBuildRecord.CancelTimer(partsData.id);
		
		partDetailUI.Refresh();
		
		DCUtility.soundPopAtOrigin("build");
		
		DataClass.Instance.SaveUserData();
	}
	
	public void ButtonAct_UnlockItem()
	{
		var userData = DataClass.Instance.userData;
		var partsData = ConstData<PartsConst>.dict[UIShipHangarAdv._currentSelectItemId.Val];
		
		if(userData.ConsumeCost(partsData.unlockCost))
		{
			// Keeps the unlocked list free of duplicates.
			if(!userData.unlockedItemList.Contains(UIShipHangarAdv._currentSelectItemId.Val))
				userData.unlockedItemList.Add(UIShipHangarAdv._currentSelectItemId.Val);
			
			var entities = base.gameObject.GetComponentsInChildren<UIPartBuildEntity>();
			
			for(var i = 0; i < entities.Length; i++)
				entities[i].Refresh();

			_stateNum = 0;
			// Fetches the list again, since unlocking can change which parts are available, and
			// recomputes the last page index.
			_partsList = DataClass.Instance.GetAvailablePartsList(_filterType, _filterShipConst, _showOnlyExistParts);
			
			_maxPageNum = (_partsList.Count-1)/slots.Length;
			
			UpdatePage();
			partDetailUI.Refresh();
			
			DCUtility.soundPopAtOrigin("get");
			DataClass.Instance.SaveUserData();
		}
		else
		{
			NotEnoughCredit.PopNotEnoughDlg(ConstData<PartsConst>.dict[UIShipHangarAdv._currentSelectItemId.Val].unlockCost);
		}
	}

	public void ButtonAct_Skip()
	{
		// Opens the time-skip dialog under "UIAnchor" and passes it the selected part's build
		// timer record.
		var skipDlgEntity = MenuProvider.Instance.InstanceMenu("MenuDialogueTimeSkip", "UIAnchor");
		var skipDlgScript = skipDlgEntity.GetComponent<MenuDialogueTimeSkip>();
		skipDlgScript.Init(TimerBuildRecord.GetTimerRecord(UIShipHangarAdv._currentSelectItemId.Val), null);
	}

	public void ButtonAct_StartBuild()
	{

	}

	public void ButtonAct_CloseDetail()
	{
		_stateNum = 0;
		partDetailUI.gameObject.SetActive(false);

		// A hangar state of 3 returns to 1 when the detail view closes.
		if(UIShipHangarAdv._stateNum == 3)
			UIShipHangarAdv._stateNum = 1;

		UpdatePage();
	}

	public void ButtonAct_PrevPage()
	{
		// Page changes stay within 0 to `_maxPageNum`.
		if(_currentPageNum <= 0)
			_currentPageNum = 0;
		else
			_currentPageNum--;
		
		UpdatePage();
	}
	
	public void ButtonAct_NextPage()
	{
		if(_currentPageNum >= _maxPageNum)
			_currentPageNum = _maxPageNum;
		else
			_currentPageNum++;
		
		UpdatePage();
	}

	public void SelectSlot(UIPartsSlot slot)
	{
		_stateNum = 1;
		
		// Setting the selection raises `OnValChange`, which calls `UpdatePage` while this list is
		// enabled.
		UIShipHangarAdv._currentSelectItemId.Val = slot._partsId;
		
		partDetailUI.Init(slot._partsId);
		partDetailUI.gameObject.SetActive(true);
		partDetailUI.GetComponent<IMenu>().Open();
	}

	public void PointUpSlot()
	{
		descAnchor.SetActive(false);
	}

	public void ButtonAct_DetachAllParts()
	{
		// Detaches each non-empty slot by index, then refreshes both this list and the hangar.
		for(var i = 0; i < _targetList.Count; i++)
		{
			if(!string.IsNullOrEmpty(_targetList[i]))
			shipHangarUI.DetachParts(i);
		}
		
		UpdatePage();

		shipHangarUI.RefreshUI();
	}
}
