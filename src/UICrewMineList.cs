using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Crew list of a mine's crew assignment (UIResMineAdv state 1): the crew with a mining skill who
/// are free or already at this mine. A tapped crew opens its detail (_stateNum 1), from where it
/// is seated in the target seat (the first free one) or taken off.
/// </summary>
public class UICrewMineList : MonoBehaviour
{
	public int _stateNum = 0;

	public UIResMineAdv resMineUI;

	public UICrewSlot[] slots;
	public TextMesh pageText;
	public Button nextBtnObj;
	public Button prevBtnObj;
	public GameObject selectMarkObj;

	/// <summary>
	/// 0 list, 1 detail.
	/// </summary>
	public DCTab stateTab;
	/// <summary>
	/// 0 assign, 1 dismiss, -1 none.
	/// </summary>
	public DCTab btnTab;

	public SpriteRenderer crewSpr;
	public Text crewNameText;
	public CrewSkillSimpleEntity[] skillEntity;

	private ResMineData _mineData;
	private List<string> _targetList;
	private int _targetIndex;

	private List<string> _crewList = new List<string>();
	private int _currentPageNum;
	private int _maxPageNum;
	private string _selectedCrew;

	/// <summary>
	/// targetList is the mine's seat list and targetIndex the seat a new crew goes to when it is
	/// free.
	/// </summary>
	public void Init(ResMineData mineData, List<string> targetList, int targetIndex)
	{
		_mineData = mineData;
		_targetList = targetList;
		_targetIndex = targetIndex;
		_stateNum = 0;
		_selectedCrew = null;
		_currentPageNum = 0;

		Refresh();
	}

	public void Refresh()
	{
		if (_mineData == null)
			return;

		_crewList = DataClass.Instance.GetMineCrewList(false, _mineData._mineConst.crewOnBoardID);
		_maxPageNum = (_crewList.Count - 1) / slots.Length;
		_currentPageNum = Mathf.Clamp(_currentPageNum, 0, _maxPageNum);

		UpdatePage();
	}

	void UpdatePage()
	{
		int startIndex = _currentPageNum * slots.Length;
		int selectIndex = -1;

		for (int i = 0; i < slots.Length; i++)
		{
			bool inList = startIndex + i < _crewList.Count;
			slots[i].Init(inList ? _crewList[startIndex + i] : null,
			              inList && _targetList.Contains(_crewList[startIndex + i]));

			if (inList && _selectedCrew != null && _crewList[startIndex + i] == _selectedCrew)
				selectIndex = i;
		}

		pageText.text = string.Format("{0}/{1}", _currentPageNum + 1, _maxPageNum + 1);
		prevBtnObj.interactable = _currentPageNum > 0;
		nextBtnObj.interactable = _currentPageNum < _maxPageNum;

		if (selectMarkObj != null)
		{
			selectMarkObj.SetActive(selectIndex >= 0);
			if (selectIndex >= 0)
				selectMarkObj.transform.position = slots[selectIndex].transform.position;
		}

		// A selection that has left the list (dismissed or moved) closes the detail.
		if (_stateNum == 1 && (_selectedCrew == null || !CrewData.dict.ContainsKey(_selectedCrew)))
			_stateNum = 0;

		stateTab.TabSelect(_stateNum);
		if (_stateNum == 1)
			UpdateDescPage();
	}

	void UpdateDescPage()
	{
		CrewData crewData = CrewData.dict[_selectedCrew];
		CrewConst crewConst = ConstData<CrewConst>.dict[crewData.crewId];

		crewSpr.sprite = crewConst.crewIconRsc.Load<Sprite>("parts");
		crewNameText.text = string.IsNullOrEmpty(crewData.crewUname) ? Localization.Get(crewConst.crewDefaultName).ToUpper() : crewData.crewUname;

		for (int i = 0; i < skillEntity.Length; i++)
		{
			skillEntity[i].Init(i < crewData.skills.Count ? crewData.skills[i] : null, i == 0);
		}

		if (_targetList.Contains(_selectedCrew))
			btnTab.TabSelect(1);
		else if (crewData.state == CrewState.Standby)
			btnTab.TabSelect(0);
		else
			btnTab.TabSelect(-1);
	}

	/// <summary>
	/// Opens the detail of a crew by uid (a tapped seat of the mine).
	/// </summary>
	public void SelectSlot(string crewUID)
	{
		if (string.IsNullOrEmpty(crewUID))
			return;

		_selectedCrew = crewUID;
		_stateNum = 1;
		UpdatePage();
	}

	/// <summary>
	/// A tapped tile of the list.
	/// </summary>
	public void SelectSlot(UICrewSlot slot)
	{
		SelectSlot(slot._crewUId);
	}

	public void ButtonAct_CloseDetail()
	{
		_stateNum = 0;
		_selectedCrew = null;
		UpdatePage();
	}

	/// <summary>
	/// Seats the selected crew in the target seat when that is free, else in the first free seat;
	/// with every seat taken nothing happens.
	/// </summary>
	public void ButtonAct_AssignCrew()
	{
		if (string.IsNullOrEmpty(_selectedCrew) || _targetList.Contains(_selectedCrew))
			return;

		int maxCrew = Mathf.Min(_mineData.GetCrewMaxNum(), _targetList.Count);
		int seat = -1;
		if (_targetIndex >= 0 && _targetIndex < maxCrew && string.IsNullOrEmpty(_targetList[_targetIndex]))
		{
			seat = _targetIndex;
		}
		else
		{
			for (int i = 0; i < maxCrew; i++)
			{
				if (string.IsNullOrEmpty(_targetList[i]))
				{
					seat = i;
					break;
				}
			}
		}

		if (seat < 0)
			return;

		// The mine panel checks the crew is on standby, seats it and refreshes this list.
		resMineUI.AssignCrew(seat, _selectedCrew);
	}

	/// <summary>
	/// Takes the selected crew off its seat at this mine.
	/// </summary>
	public void ButtonAct_DismissCrew()
	{
		if (string.IsNullOrEmpty(_selectedCrew))
			return;

		int seat = _targetList.IndexOf(_selectedCrew);
		if (seat < 0)
			return;

		resMineUI.DismissCrew(seat);
	}

	public void ButtonAct_PrevPage()
	{
		if (_currentPageNum <= 0)
			_currentPageNum = 0;
		else
			_currentPageNum--;

		UpdatePage();
	}

	public void ButtonAct_NextPage()
	{
		if (_currentPageNum >= _maxPageNum)
			_currentPageNum = _maxPageNum;
		else
			_currentPageNum++;

		UpdatePage();
	}
}
