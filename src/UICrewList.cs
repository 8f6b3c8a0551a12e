using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Crew picker for one crew seat of a ship, _targetList[_targetListIndex] (opened by
/// "CREW_ASSIGN" from UIShipSlotAssign). Lists the crew who are free or already on this ship;
/// the selected one can be seated, or the seated one taken off. Target and selection are static,
/// so Init must run before the menu is enabled.
/// </summary>
public class UICrewList : MonoBehaviour {
	public UICrewSlot[]			slots;
	public TextMesh				pageText;
	public GameObject			selectMarkObj;
	public GameObject			prevSelectMarkObj;
	public DCTab				descTab;
	public DCTab				btnTab;					// 0 assign, 1 unassign, -1 none

	public SpriteRenderer		crewSpr;
	public Text					crewNameText;
	public CrewSkillSimpleEntity[] skillEntity;

	public GameObject			nextBtnObj;
	public GameObject			prevBtnObj;

	public static StarShipData	_shipData;
	public static List<string>	_targetList;
	public static int			_targetListIndex;

	public static string		_currentSelectedCrew	= null;
	public static string		_prevSelectedCrew		= null;

	List<string>				_crewList;
	int							_currentPageNum;
	int							_maxPageNum;

	public static void Init(StarShipData shipData, List<string> targetList, int targetListIndex) {
		_shipData				= shipData;
		_targetList				= targetList;
		_targetListIndex		= targetListIndex;
		_currentSelectedCrew	= null;
		// The crew now in the seat (or null). It gets its own mark and selects the unassign button.
		_prevSelectedCrew		= targetListIndex < targetList.Count ? targetList[targetListIndex] : null;
		if(string.IsNullOrEmpty(_prevSelectedCrew))
			_prevSelectedCrew	= null;
	}

	private void OnEnable() {
		// Free crew, plus the crew already on this ship so they stay selectable.
		_crewList				= DataClass.Instance.GetAvailableCrewList(false, _shipData);
		_currentSelectedCrew	= _prevSelectedCrew ?? (_crewList.Count > 0 ? _crewList[0] : null);
		_currentPageNum			= 0;
		_maxPageNum				= (_crewList.Count-1) / slots.Length;

		// Opens on the page of the selection.
		for(int i=0; i<_crewList.Count; i++) {
			if(_crewList[i] == _currentSelectedCrew) {
				_currentPageNum	= i / slots.Length;
				break;
			}
		}

		UpdatePage();
	}

	void UpdatePage(bool updateSlot = true) {
		int startIndex			= _currentPageNum * slots.Length;
		int selectIndex			= -1;
		int prevSelectIndex		= -1;

		for(int i=0; i<slots.Length; i++) {
			if(updateSlot) {
				slots[i].Init(startIndex+i >= _crewList.Count ? null : _crewList[startIndex+i],
				              startIndex+i < _crewList.Count && _shipData.crewList.Contains(_crewList[startIndex+i]));
			}

			if(_currentSelectedCrew != null && startIndex+i < _crewList.Count && _crewList[startIndex+i] == _currentSelectedCrew)
				selectIndex		= i;

			if(_prevSelectedCrew != null && startIndex+i < _crewList.Count && _crewList[startIndex+i] == _prevSelectedCrew)
				prevSelectIndex	= i;
		}

		pageText.text			= string.Format("{0}/{1}", _currentPageNum+1, _maxPageNum+1);
		prevBtnObj.SetActive(_currentPageNum > 0);
		nextBtnObj.SetActive(_currentPageNum < _maxPageNum);

		if(string.IsNullOrEmpty(_currentSelectedCrew)) {
			descTab.TabSelect(1);
			btnTab.TabSelect(-1);
		} else {
			descTab.TabSelect(0);
			UpdateDescPage();
		}

		selectMarkObj.SetActive(selectIndex >= 0);
		if(selectIndex >= 0)
			selectMarkObj.transform.position = slots[selectIndex].transform.position;

		prevSelectMarkObj.SetActive(prevSelectIndex >= 0);
		if(prevSelectIndex >= 0)
			prevSelectMarkObj.transform.position = slots[prevSelectIndex].transform.position;
	}

	void UpdateDescPage() {
		CrewData		crewData	= CrewData.dict[_currentSelectedCrew];
		CrewConst		crewConst	= ConstData<CrewConst>.dict[crewData.crewId];

		crewSpr.sprite				= crewConst.crewIconRsc.Load<Sprite>("parts");
		crewNameText.text			= string.IsNullOrEmpty(crewData.crewUname) ? Localization.Get(crewConst.crewDefaultName).ToUpper() : crewData.crewUname;

		for(int i=0; i<skillEntity.Length; i++) {
			skillEntity[i].Init(i < crewData.skills.Count ? crewData.skills[i] : null, i == 0);
		}

		// The seated crew can be taken off; a standby crew can be seated. Crew in training or on
		// another seat have no button.
		if(_currentSelectedCrew == _prevSelectedCrew)
			btnTab.TabSelect(1);
		else if(crewData.state == CrewState.Standby)
			btnTab.TabSelect(0);
		else
			btnTab.TabSelect(-1);
	}

	/// <summary>
	/// Seats the selected standby crew; the crew who sat there goes back to standby.
	/// </summary>
	public void ButtonAct_Assign() {
		if(string.IsNullOrEmpty(_currentSelectedCrew))
			return;

		CrewData crewData = CrewData.dict[_currentSelectedCrew];
		if(crewData.state != CrewState.Standby)
			return;

		while(_targetList.Count <= _targetListIndex)
			_targetList.Add(string.Empty);

		if(!string.IsNullOrEmpty(_targetList[_targetListIndex])) {
			CrewData prevCrew	= CrewData.dict[_targetList[_targetListIndex]];
			prevCrew.state		= CrewState.Standby;
			prevCrew.onBoardUId	= string.Empty;
		}

		_targetList[_targetListIndex]	= _currentSelectedCrew;
		crewData.state					= CrewState.OnBoard;
		crewData.onBoardUId				= _shipData.shipUId;

		UIShipSlotAssign.Instance.Refresh();
		GameControl.Instance.currentFsm.SendEvent("BACK");
	}

	/// <summary>
	/// Takes the seated crew off; the seat is emptied, not removed, so later seats keep their
	/// positions.
	/// </summary>
	public void ButtonAct_Unassign() {
		if(_prevSelectedCrew == null || _prevSelectedCrew != _currentSelectedCrew)
			return;

		CrewData crewData				= CrewData.dict[_prevSelectedCrew];
		crewData.state					= CrewState.Standby;
		crewData.onBoardUId				= string.Empty;
		_targetList[_targetListIndex]	= string.Empty;

		UIShipSlotAssign.Instance.Refresh();
		GameControl.Instance.currentFsm.SendEvent("BACK");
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

	public void SelectSlot(UICrewSlot slot) {
		_currentSelectedCrew	= slot._crewUId;

		UpdatePage(false);
	}
}
