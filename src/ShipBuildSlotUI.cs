using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the ship build list; shows a ship type by its id and forwards a tap to _activator
/// as "SelectBuildSlot". The state mark is 0 building, 1 built and waiting for confirmation, 2
/// locked, and -1 (none) when the ship can be built.
/// </summary>
public class ShipBuildSlotUI : MonoBehaviour
{
	public GameObject _activator;
	public Text nameText;
	public Image shipSpr;
	public DCTab stateMark;
	public GameObject selectMark;

	[HideInInspector]
	public string _shipID;

	/// <summary>
	/// The id must be a key of ConstData&lt;StarShipConst&gt;.dict.
	/// </summary>
	public void Init(string shipID, bool isSelect = false)
	{
		_shipID = shipID;
		SetSelectMark(isSelect);
		UpdateUI();
	}

	/// <summary>
	/// Subscribed only while the row is enabled; OnDisable removes the same set.
	/// </summary>
	void OnEnable()
	{
		DataClass.Instance.OnShipBuildStart.OnAction += OnShipStateChange;
		DataClass.Instance.OnShipBuildComplete.OnAction += OnShipStateChange;
		DataClass.Instance.OnShipBuildConfirm.OnAction += OnShipStateChange;
		DataClass.Instance.OnShipUnlockComplete.OnAction += OnShipUnlock;
	}

	void OnDisable()
	{
		DataClass.Instance.OnShipBuildStart.OnAction -= OnShipStateChange;
		DataClass.Instance.OnShipBuildComplete.OnAction -= OnShipStateChange;
		DataClass.Instance.OnShipBuildConfirm.OnAction -= OnShipStateChange;
		DataClass.Instance.OnShipUnlockComplete.OnAction -= OnShipUnlock;
	}

	/// <summary>
	/// Build events carry a ship uid; only the row of that ship's type redraws.
	/// </summary>
	void OnShipStateChange(string shipUID)
	{
		StarShipData sData;
		if (StarShipData.dict.TryGetValue(shipUID, out sData) && sData.shipId == _shipID)
			UpdateUI();
	}

	void OnShipUnlock(string shipID)
	{
		if (shipID == _shipID)
			UpdateUI();
	}

	public void SetSelectMark(bool isSelect)
	{
		if (selectMark != null)
			selectMark.SetActive(isSelect);
	}

	void UpdateUI()
	{
		if (string.IsNullOrEmpty(_shipID))
			return;

		StarShipConst sConst = ConstData<StarShipConst>.dict[_shipID];

		if (nameText != null)
			nameText.text = Localization.Get(sConst.shipDefaultName);

		if (shipSpr != null && sConst.shipShowcaseSpr != null)
			sConst.shipShowcaseSpr.LoadAsync(OnShipSprLoad, "ships");

		if (stateMark == null)
			return;

		if (StarShipData.buildingDict.ContainsKey(_shipID))
			stateMark.TabSelect(0);
		else if (StarShipData.buildingCompleteDic.ContainsKey(_shipID))
			stateMark.TabSelect(1);
		else if (sConst.GetShipUnlockState() < 0)
			stateMark.TabSelect(2);
		else
			stateMark.TabSelect(-1);
	}

	/// <summary>
	/// The sprite arrives asynchronously and may land after the row was reused; any exception
	/// while applying it is swallowed.
	/// </summary>
	void OnShipSprLoad(string path, UnityEngine.Object spr)
	{
		try
		{
			shipSpr.sprite = spr as Sprite;
		}
		catch
		{
		}
	}

	public void ButtonAct_Select()
	{
		// The receiver must define "SelectBuildSlot", matched by name at runtime.
		if (_activator != null)
			_activator.SendMessage("SelectBuildSlot", this);
	}
}
