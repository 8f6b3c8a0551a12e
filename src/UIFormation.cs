using UnityEngine;

/// <summary>
/// Fleet formation screen, beside the ship list (UIShipAssignList): switches the current fleet,
/// keeps the selected ship of each fleet, removes ships from the fleet and saves on close when
/// something changed (_isChange). OnShipSelect is raised with the uid this screen selects.
/// </summary>
public class UIFormation : MonoBehaviour
{
	public static UIFormation Instance;
	public static DCAction<string> OnShipSelect;
	public static bool _isChange = false;

	/// <summary>
	/// Tab per fleet, 0 to 2.
	/// </summary>
	public DCTab fleetTab;
	public TextMesh shipCountText;
	public TextMesh supplyText;
	public GameObject removeBtnObj;

	/// <summary>
	/// The selected ship uid of each of the three fleets.
	/// </summary>
	string[] _selectedShipUID = new string[3];

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	void OnEnable()
	{
		_isChange = false;

		UIShipAssignList.OnShipSelect.OnAction += OnListShipSelect;
		DataClass.Instance.OnFormationChange.OnAction += OnFormationChange;

		UpdateUI();
	}

	/// <summary>
	/// Formation edits are saved once, here, when anything changed.
	/// </summary>
	void OnDisable()
	{
		UIShipAssignList.OnShipSelect.OnAction -= OnListShipSelect;
		DataClass.Instance.OnFormationChange.OnAction -= OnFormationChange;

		if (_isChange)
		{
			DataClass.Instance.SaveUserData();
			_isChange = false;
		}
	}

	int CurrentFleet
	{
		get { return DataClass.Instance.userData.currentFleetNum.Val; }
	}

	void OnListShipSelect(string shipUID)
	{
		_selectedShipUID[CurrentFleet] = shipUID;
		UpdateUI();
	}

	void OnFormationChange(int fleetNum)
	{
		UpdateUI();
	}

	/// <summary>
	/// The uid selected in the current fleet, or null.
	/// </summary>
	public string GetCurrentSelectedShipUID()
	{
		return _selectedShipUID[CurrentFleet];
	}

	/// <summary>
	/// Selects a ship in the current fleet and tells the listeners.
	/// </summary>
	public void SelectShipByID(string shipUID)
	{
		_selectedShipUID[CurrentFleet] = shipUID;
		OnShipSelect.doAction(shipUID);
		UpdateUI();
	}

	/// <summary>
	/// Makes fleet num (0 to 2) the current one; listeners of currentFleetNum redraw.
	/// </summary>
	public void ButtonAct_SelectFleet(int num)
	{
		if (num < 0 || num >= _selectedShipUID.Length || num == CurrentFleet)
			return;

		DataClass.Instance.userData.currentFleetNum.Val = num;
		_isChange = true;

		OnShipSelect.doAction(_selectedShipUID[num]);
		UpdateUI();
	}

	/// <summary>
	/// Takes the selected ship out of the current fleet.
	/// </summary>
	public void ButtonAct_RemoveShip()
	{
		string shipUID = _selectedShipUID[CurrentFleet];
		StarShipData sData;
		if (string.IsNullOrEmpty(shipUID) || !StarShipData.dict.TryGetValue(shipUID, out sData))
			return;

		if (sData.formationPos[CurrentFleet] == IntVector2.noPoint)
			return;

		sData.formationPos[CurrentFleet] = IntVector2.noPoint;
		_isChange = true;

		DCUtility.soundPopAtOrigin("remove", false);
		DataClass.Instance.OnFormationChange.doAction(CurrentFleet);
		SelectShipByID(null);
	}

	void UpdateUI()
	{
		UserData ud = DataClass.Instance.userData;
		int fleet = CurrentFleet;

		if (fleetTab != null)
			fleetTab.TabSelect(fleet);

		if (shipCountText != null)
			shipCountText.text = string.Format("{0}/{1}", ud.GetFormationShipNum(fleet), ud.playerLevel.GetShipLimitsForLevel());

		if (supplyText != null)
			supplyText.text = string.Format("{0}/{1}", ud.GetFormationReqSupply(fleet), ud.playerLevel.GetSupplyLimitsForLevel());

		if (removeBtnObj != null)
		{
			string shipUID = _selectedShipUID[fleet];
			StarShipData sData;
			removeBtnObj.SetActive(!string.IsNullOrEmpty(shipUID) && StarShipData.dict.TryGetValue(shipUID, out sData) && sData.formationPos[fleet] != IntVector2.noPoint);
		}
	}
}
