/*
 * Shows a paged picker of crew who can be trained and starts training for the chosen one. The
 * static Init records which training slot is being filled. OnEnable then loads the crew list,
 * selects the first entry and draws the page. Slots report clicks through SelectSlot, which moves
 * the selection without rebuilding the slots. ButtonAct_Training pays the cost, starts a timer,
 * marks the crew as training, stores it in the target training slot, saves, and sends "BACK".
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UICrewTrainingList : MonoBehaviour {
	public UICrewSlot[]			slots;
	public TextMesh				pageText;
	public GameObject			selectMarkObj;
	public DCTab				descTab;
	public DCTab				btnTab;

	public TextMesh				trainingCountText;
	public DCCostUI				trainingCostUI;

	public SpriteRenderer		crewSpr;
	public Text					crewNameText;
	public CrewSkillSimpleEntity[] skillEntity;

	public Button				nextBtnObj;
	public Button				prevBtnObj;

	/// <summary>
	/// UIDs from GetAvailableCrewList(true, null), reloaded on every enable.
	/// </summary>
	List<string>				_crewList;
	int							_currentPageNum;
	int							_maxPageNum;

	public static string		_currentSelectedCrew	= null;
	public static string		_prevSelectedCrew		= null;
	public static List<string>	_targetList;
	/// <summary>
	/// Index into userData.trainingSlot, set by Init and written when training starts.
	/// </summary>
	public static int			_targetSlotIndex;

	public static void Init(int targetSlotIndex) {
		_currentSelectedCrew 	= null;
		_targetSlotIndex		= targetSlotIndex;
	}

	private void OnEnable() {
		_crewList				= DataClass.Instance.GetAvailableCrewList(true, null);
		_currentSelectedCrew	= _crewList.Count > 0 ? _crewList[0] : null;
		_currentPageNum			= 0;
		// Integer division gives the last page index: 13 crew and 6 slots gives 12 / 6 = 2, shown
		// as "1/3". An empty list gives -1 / 6 = 0 in C#, so one empty page shows as "1/1".
		_maxPageNum				= (_crewList.Count-1) / slots.Length;

		UpdatePage();
	}

	/// <summary>
	/// Pass false when only the selection changed, so the slots are not re-initialised and their
	/// icons are not reloaded.
	/// </summary>
	void UpdatePage(bool updateSlot = true) {
		int startIndex			= _currentPageNum * slots.Length;
		int selectIndex			= -1;
		bool isAnySlotSelected	= string.IsNullOrEmpty(_currentSelectedCrew) ? false : true;
		
		for(int i=0; i<slots.Length; i++) {
			if(updateSlot) {
				// Positions past the end of the list get null, which hides those slots.
				slots[i].Init(startIndex+i >= _crewList.Count ? null : _crewList[startIndex+i]);
			}
			
			// The selection mark appears only when the selected crew is on the current page.
			if(isAnySlotSelected && startIndex+i < _crewList.Count && _crewList[startIndex+i] == _currentSelectedCrew) {
				selectIndex		= i;
			}
		}
	
		pageText.text			= string.Format("{0}/{1}", _currentPageNum+1, _maxPageNum+1);
		prevBtnObj.interactable	= _currentPageNum > 0;
		nextBtnObj.interactable	= _currentPageNum < _maxPageNum;

		if(string.IsNullOrEmpty(_currentSelectedCrew)) {
			descTab.TabSelect(1);
		} else {
			descTab.TabSelect(0);
			
			UpdateDescPage();
		}

		if(selectIndex >= 0) {
			selectMarkObj.SetActive(true);
			// The mark sits 7 units above the selected slot.
			selectMarkObj.transform.localPosition = slots[selectIndex].transform.localPosition + new Vector3(0f, 7f, 0f);
		} else {
			selectMarkObj.SetActive(false);
		}
	}

	void UpdateDescPage() {
		CrewData			crewData		= CrewData.dict[_currentSelectedCrew];
		CrewConst			crewConst		= ConstData<CrewConst>.dict[crewData.crewId];
		crewSpr.sprite						= crewConst.crewIconRsc.Load<Sprite>("parts");
		UserData userData = DataClass.Instance.userData;

		// A custom name is shown as entered; otherwise the localized default name is shown in
		// upper case.
		crewNameText.text					= string.IsNullOrEmpty(crewData.crewUname) ? Localization.Get(crewConst.crewDefaultName).ToUpper() : crewData.crewUname;

		// Exactly three skill rows are shown, with only the first flagged.
		for(int i=0; i<3; i++) {
			skillEntity[i].Init(crewData.skills[i], i == 0);
		}

		trainingCountText.text				= string.Format("{0} : {1}/{2}", Localization.Get("trainingCount").ToUpper(), crewData.trainingCount, 3);
		
		// Tab 1 hides the training action when the crew has reached the cap of 3 or
		// IsTrainingAvailable is false. Otherwise the cost is indexed by the current count, so a
		// crew trained once shows trainingCost[1].
		if(crewData.trainingCount >= 3 || !crewData.IsTrainingAvailable())
			btnTab.TabSelect(1);
		else {
			btnTab.TabSelect(0);

			trainingCostUI.Cost				= AppData.Instance.trainingCost[crewData.trainingCount];
		}
	}
	
	public void SelectSlot(UICrewSlot slot) {
		_currentSelectedCrew	= slot._crewUId;
		
		UpdatePage(false);
	}

	public void ButtonAct_Training() {
		UserData userData = DataClass.Instance.userData;

		if( string.IsNullOrEmpty(_currentSelectedCrew) )
			return;
		
		CrewData crewData = CrewData.dict[_currentSelectedCrew];
		if( crewData.trainingCount >= 3 )
			return;
		
		DCCost cost = AppData.Instance.trainingCost[crewData.trainingCount];
		
		// Nothing changes unless ConsumeCost succeeds.
		if(userData.ConsumeCost(cost)) {
			// The count rises before the timer is set, so the duration scales with it: first
			// training 3600 s, second 7200 s, third 10800 s.
			crewData.trainingCount++;
			// The timer key "training-" plus the UID ties the timer to this crew, and
			// "TrainingCompleteCrew" names the completion handler.
			TimerBuildRecord.AddTimer("training-"+_currentSelectedCrew, 3600.0f * crewData.trainingCount, "TrainingCompleteCrew", null);
			crewData.state						= CrewState.Training;
			userData.trainingSlot[_targetSlotIndex]	= _currentSelectedCrew;

			//Mission Count TrainingTime
			DataClass.Instance.userData.AddMissionCount("targetmid-007", 1);
			
			// Saving happens only after every field is updated, and then the menu goes back.
			DataClass.Instance.SaveUserData();
			GameControl.Instance.currentFsm.SendEvent("BACK");
			
			DCUtility.soundPopAtOrigin("yesSir", false);
			UICrewTab._isChange = false;
		} else {
			// When the cost can't be paid, a dialog for that cost appears and nothing else
			// changes.
			NotEnoughCredit.PopNotEnoughDlg(cost);
		}
	}

	public void ButtonAct_PrevPage() {
		// Clamped at the first page; UpdatePage redraws either way.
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

	public void ButtonAct_EditName(){
		CrewData crewData		= CrewData.dict[_currentSelectedCrew];
		// Action_Rename receives the keyboard result, and the "pauseCover" menu opened here is
		// destroyed there once editing completes.
		DCTouchKeyboard.Open(Action_Rename, crewData.crewUname);
		MenuProvider.Instance.InstanceMenu("pauseCover", "UIAnchor");
	}

	void Action_Rename(bool isComplete, string nameStr){
		if(isComplete){
			CrewData	crewData	= CrewData.dict[_currentSelectedCrew];
			crewData.crewUname	= nameStr;
				
			MenuProvider.Instance.DestroyMenu("pauseCover");
			UpdateDescPage();
			DataClass.Instance.SaveUserData();
			// A full redraw after saving puts the new name on the slot labels too.
			UpdatePage();
		}
	}
}
