/*
 * Shows one crew member in a slot and lets it be dragged or receive drops. Init stores the crew
 * UID, and UpdateUI fills the marks, name, grade and icon from CrewData and CrewConst, hiding the
 * slot when the UID is empty. The slot listens for training-complete and training-confirm events
 * while enabled, and refreshes only when the event names its crew. Dragging uses the static
 * UIDragDropManage fields as shared state: OnBeginDrag registers this crew as the source, OnDrag
 * moves the icon, and OnEndDrag snaps it back. A drop from the "topParts" group dismisses crew
 * through shipHangar.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

public class UICrewSlot : MonoBehaviour, IDragHandler, IDropHandler, IBeginDragHandler, IEndDragHandler {
	/// <summary>
	/// When the slot's button is pressed, this object receives a SelectSlot message carrying this
	/// slot.
	/// </summary>
	public GameObject		_activator;
	[HideInInspector]
	public string	_crewUId = null;
	public TextMesh			gradeText;
	public TextMesh 		nameText;
	public SpriteRenderer	crewSpr;
	private Transform 		crewSprTrans;
	/// <summary>
	/// The order captured in Awake; it is raised by 50 while dragging so the icon draws above
	/// neighbouring slots, and restored afterwards.
	/// </summary>
	private int				sprSortingOrder;
	public GameObject		trainingMarkObj;
	public GameObject		trainingCompleteMarkObj;
	public GameObject		assignMark;

	public UIShipHangarAdv	shipHangar;
	// Use this for initialization
	void Awake() {
		sprSortingOrder		= crewSpr.sortingOrder;
		crewSprTrans 		= crewSpr.transform;
	}
	
	private void OnEnable() {
		// Restoring here means a slot disabled in the middle of a drag comes back at its normal
		// order.
		crewSpr.sortingOrder = sprSortingOrder;
		// Both events go to one handler because either one changes the crew state that decides the
		// marks and the icon alpha; the matching removals are in OnDisable.
		DataClass.Instance.OnCrewTrainingComplete.OnAction += OnCrewTrainingComplete;
		DataClass.Instance.OnCrewTrainingConfirm.OnAction += OnCrewTrainingComplete;
	}
	
	private void OnDisable() {
		DataClass.Instance.OnCrewTrainingComplete.OnAction -= OnCrewTrainingComplete;
		DataClass.Instance.OnCrewTrainingConfirm.OnAction -= OnCrewTrainingComplete;
	}
	
	void OnCrewTrainingComplete(string crewUID) {
		if( _crewUId == crewUID) {
			UpdateUI();
		}
	}

	public void Init(string crewUID, bool isAssinged = false) {
		_crewUId = crewUID;

		if(assignMark != null) {
			assignMark.SetActive(isAssinged);
		}

		UpdateUI();
	}

	void UpdateUI() {
		UserData userData = DataClass.Instance.userData;
		// Deactivating the slot also fires OnDisable, so a hidden slot stops listening for
		// training events.
		if(string.IsNullOrEmpty(_crewUId)) {
			gameObject.SetActive(false);
		} else {
			gameObject.SetActive(true);
			CrewData	tCrewData	= CrewData.dict[_crewUId];
			CrewConst	tCrewConst	= ConstData<CrewConst>.dict[tCrewData.crewId];
			
			if( trainingMarkObj != null) {
				trainingMarkObj.SetActive(tCrewData.state == CrewState.Training);
			}

			if( trainingCompleteMarkObj != null) {
				trainingCompleteMarkObj.SetActive(tCrewData.state == CrewState.TrainingComplete);
			}

			if(nameText != null) {
				// A custom name is shortened through GetShortName; without one the label is left
				// blank rather than showing a default name.
				if(!string.IsNullOrEmpty(tCrewData.crewUname)) {
					nameText.text		= tCrewData.GetShortName();
				} else {
					nameText.text		= string.Empty;
				}
			}

			// The icon arrives later through OnSpriteLoaded, so the previous sprite stays visible
			// until loading finishes.
			tCrewConst.crewIconRsc.LoadAsync(OnSpriteLoaded, "parts");

			// Crew not on standby (in training, awaiting confirmation or on board) are drawn at 30%
			// alpha. The same state check blocks dragging them.
			if(tCrewData.state != CrewState.Standby) {
				crewSpr.color		= new Color(1f, 1f, 1f, 0.3f);
			} else {
				crewSpr.color		= Color.white;
			}
		
			// The grade label comes from the first skill only.
			gradeText.text			= tCrewData.skills[0].GetGradeName();
		}
	}
	
	void OnSpriteLoaded(string path, UnityEngine.Object spr) {
		try {
			// `as Sprite` yields null for a loaded object that is not a Sprite.
			crewSpr.sprite = spr as Sprite;
		} catch {
		}
	}

	public void ButtonAct_Select() {
		if(_activator != null) {
			_activator.SendMessage("SelectSlot", this);
		}
	}

	public void OnDrop(PointerEventData eventData) {
		if(string.IsNullOrEmpty(UIDragDropManage.dragFromID))
			return;
			
		// Only drags that began in the "topParts" group act here, and the drag index tells the
		// hangar which crew to dismiss.
		if(UIDragDropManage.dragFromGroup == "topParts") {
			DCUtility.SoundPopAtOrigin("slotDrag", false);
			shipHangar.DismissCrew(UIDragDropManage.dragFromIndex);
		}
	}

	/// <summary>
	/// Set only on the slot that started the drag; OnDrag and OnEndDrag ignore every other slot.
	/// </summary>
	bool isDrag = false;
	void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) {
		// A drag already registered by another source blocks a new one.
		if(!string.IsNullOrEmpty(UIDragDropManage.dragFromID))
			return;
		
		if(CrewData.dict[_crewUId].state != CrewState.Standby)
			return;
		
		if(string.IsNullOrEmpty(_crewUId))
			return;
		
		DCUtility.SoundPopAtOrigin("slotDrag", false);
		UIDragDropManage.CalcDragPosOffset("UIAnchor");
		
		// The UID and the group "bottomCrews" let drop targets tell where the drag came from.
		UIDragDropManage.dragFromID		= _crewUId;
		UIDragDropManage.dragFromGroup	= "bottomCrews";
		isDrag							= true;
		crewSpr.sortingOrder				= sprSortingOrder + 50;
	}
	
	public void OnDrag(PointerEventData eventData) {
		if(!isDrag)
			return;
		
		// The icon is placed 30 pixels above the pointer so it is not hidden under a finger.
		crewSprTrans.position = UIDragDropManage.GetDragOffsetedPos(Input.mousePosition + Vector3.up*30);
	}
	
	public void OnEndDrag(PointerEventData eventData) {
		// Only the slot whose UID matches the active drag ends it.
		if(string.IsNullOrEmpty(UIDragDropManage.dragFromID) || UIDragDropManage.dragFromID != _crewUId)
			return;
		
		if(!isDrag)
			return;
		
		isDrag = false;
		UIDragDropManage.ReleaseTarget();
		
		// Returns the icon to the slot's origin and to its normal draw order.
		crewSprTrans.localPosition = Vector3.zero;
		crewSpr.sortingOrder = sprSortingOrder;
	}
}
