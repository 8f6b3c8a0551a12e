using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One crew seat of a mine, shown above the mine's crew list. A seat is filled by dropping a
/// crew tile from the list ("bottomCrews") on it; tapping it calls
/// UIResMineAdv.ButtonAct_SelectCrewSlot with the seat index.
/// </summary>
public class UICrewMineTopSlot : MonoBehaviour, IDropHandler
{
	public UIResMineAdv resMineUI;

	public SpriteRenderer crewSpr;
	public TextMesh nameText;
	public TextMesh gradeText;
	/// <summary>
	/// Shown while the seat is empty.
	/// </summary>
	public GameObject emptyMarkObj;

	[HideInInspector]
	public int _slotIndex;
	[HideInInspector]
	public string _crewUId;

	/// <summary>
	/// An empty or null uid shows an empty seat.
	/// </summary>
	public void Init(int slotIndex, string crewUID)
	{
		_slotIndex = slotIndex;
		_crewUId = crewUID;
		UpdateUI();
	}

	void UpdateUI()
	{
		bool isEmpty = string.IsNullOrEmpty(_crewUId) || !CrewData.dict.ContainsKey(_crewUId);

		if (emptyMarkObj != null)
			emptyMarkObj.SetActive(isEmpty);

		if (isEmpty)
		{
			if (crewSpr != null)
				crewSpr.sprite = null;
			if (nameText != null)
				nameText.text = string.Empty;
			if (gradeText != null)
				gradeText.text = string.Empty;
			return;
		}

		CrewData crewData = CrewData.dict[_crewUId];
		CrewConst crewConst = ConstData<CrewConst>.dict[crewData.crewId];

		if (crewSpr != null)
			crewSpr.sprite = crewConst.crewIconRsc.Load<Sprite>("parts");
		if (nameText != null)
			nameText.text = crewData.GetShortName();
		// Grade comes from the first skill, as on the other crew tiles.
		if (gradeText != null)
			gradeText.text = crewData.skills.Count > 0 ? crewData.skills[0].GetGradeName() : string.Empty;
	}

	UIResMineAdv ResMineUI
	{
		get { return resMineUI != null ? resMineUI : UIResMineAdv.Instance; }
	}

	public void ButtonAct_Select()
	{
		ResMineUI.ButtonAct_SelectCrewSlot(_slotIndex);
	}

	public void OnDrop(PointerEventData eventData)
	{
		// A drop with no drag in progress is ignored.
		if (string.IsNullOrEmpty(UIDragDropManage.dragFromID))
			return;

		if (UIDragDropManage.dragFromGroup == "bottomCrews")
		{
			DCUtility.SoundPopAtOrigin("yesSir");
			ResMineUI.AssignCrew(_slotIndex, UIDragDropManage.dragFromID);
		}
	}
}
