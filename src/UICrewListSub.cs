using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Paged list of crew for the hangar's current ship (the crew twin of UIPartsListSub). Tiles are
/// dragged onto the ship's crew seats; a tapped tile opens the hangar's crew detail (_stateNum 1),
/// from where the crew can also be seated in the first free seat or taken off.
/// </summary>
public class UICrewListSub : MonoBehaviour
{
	public int _stateNum = 0;

	public UICrewSlot[] slots;

	public TextMesh pageText;

	public Button nextBtnObj;
	public Button prevBtnObj;

	public UIShipHangarAdv shipHangarUI;
	public UICrewDetailAdv crewDetailUI;

	private List<string> _targetList;
	private List<string> _crewList;

	private int _currentPageNum;
	private int _maxPageNum;

	private string _selectedCrew;

	/// <summary>
	/// Rebuilt from the hangar's current ship each time the panel is shown.
	/// </summary>
	void OnEnable()
	{
		_stateNum = 0;
		_selectedCrew = null;
		_currentPageNum = 0;

		if (crewDetailUI != null)
			crewDetailUI.gameObject.SetActive(false);

		Refresh();

		// Paired with the removals in OnDisable, so a hidden panel receives no events.
		DataClass.Instance.OnCrewTrainingComplete.OnAction += OnCrewStateChange;
		DataClass.Instance.OnCrewTrainingConfirm.OnAction += OnCrewStateChange;
	}

	void OnDisable()
	{
		DataClass.Instance.OnCrewTrainingComplete.OnAction -= OnCrewStateChange;
		DataClass.Instance.OnCrewTrainingConfirm.OnAction -= OnCrewStateChange;
	}

	void OnCrewStateChange(string crewUID)
	{
		Refresh();
	}

	/// <summary>
	/// Lists the free crew and the crew already on this ship, keeping the page in range.
	/// </summary>
	public void Refresh()
	{
		StarShipData shipData = UIShipHangarAdv._currentShipData;
		if (shipData == null)
			return;

		_targetList = shipData.GetSlotList(PartsSlotType.Crew);
		_crewList = DataClass.Instance.GetAvailableCrewList(false, shipData);

		// Example: 7 crew with 6 slots gives (7-1)/6 = 1, so two pages; none gives one empty page.
		_maxPageNum = (_crewList.Count - 1) / slots.Length;
		_currentPageNum = Mathf.Clamp(_currentPageNum, 0, _maxPageNum);

		UpdatePage();
	}

	void UpdatePage()
	{
		int startIndex = _currentPageNum * slots.Length;

		for (int i = 0; i < slots.Length; i++)
		{
			// Slots past the end of the list get a null id, which hides them.
			bool inList = startIndex + i < _crewList.Count;
			slots[i].Init(inList ? _crewList[startIndex + i] : null,
			              inList && _targetList.Contains(_crewList[startIndex + i]));
		}

		pageText.text = string.Format("{0}/{1}", _currentPageNum + 1, _maxPageNum + 1);

		prevBtnObj.interactable = _currentPageNum > 0;
		nextBtnObj.interactable = _currentPageNum < _maxPageNum;
	}

	public void SelectSlot(UICrewSlot slot)
	{
		if (string.IsNullOrEmpty(slot._crewUId))
			return;

		_stateNum = 1;
		_selectedCrew = slot._crewUId;

		crewDetailUI.Init(slot._crewUId);
		crewDetailUI.gameObject.SetActive(true);
		crewDetailUI.GetComponent<IMenu>().Open();
	}

	public void ButtonAct_CloseDetail()
	{
		_stateNum = 0;
		_selectedCrew = null;
		crewDetailUI.gameObject.SetActive(false);

		// Only hangar state 4 (crew detail) is moved back to 2. Other states are left as they are.
		if (UIShipHangarAdv._stateNum == 4)
			UIShipHangarAdv._stateNum = 2;

		Refresh();
	}

	/// <summary>
	/// Seats the crew shown in the detail in the ship's first free crew seat, through the hangar,
	/// which checks the crew is on standby. Seats up to the ship's crew count are kept as empty
	/// strings so they can be filled by index.
	/// </summary>
	public void ButtonAct_AssignCrew()
	{
		if (string.IsNullOrEmpty(_selectedCrew) || UIShipHangarAdv._currentShipData == null)
			return;

		if (_targetList.Contains(_selectedCrew))
			return;

		int seatCount = ConstData<StarShipConst>.dict[UIShipHangarAdv._currentShipData.shipId].slotNumCrew;
		while (_targetList.Count < seatCount)
			_targetList.Add(string.Empty);

		for (int i = 0; i < seatCount; i++)
		{
			if (string.IsNullOrEmpty(_targetList[i]))
			{
				shipHangarUI.AssignCrew(i, _selectedCrew);
				if (crewDetailUI != null)
					crewDetailUI.Init(_selectedCrew);
				return;
			}
		}
	}

	/// <summary>
	/// Takes the crew shown in the detail off this ship, if seated on it.
	/// </summary>
	public void ButtonAct_DismissCrew()
	{
		if (string.IsNullOrEmpty(_selectedCrew))
			return;

		int index = _targetList.IndexOf(_selectedCrew);
		if (index < 0)
			return;

		shipHangarUI.DismissCrew(index);
		if (crewDetailUI != null)
			crewDetailUI.Init(_selectedCrew);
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
