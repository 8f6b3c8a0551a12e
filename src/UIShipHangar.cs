/*
 * Shows the user's ships as a drag-rotated carousel built from four pooled slots, where slots 0 to
 * 2 hold the previous, selected and next ship and slot 3 is a spare. Each page change from the
 * drag control rotates the pool, fills the slot that comes into view and shows the selected ship's
 * stats. With no ships, Init waits for the first build and then reinitialises. modeNum decides
 * whether dragging is allowed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShipHangar :MonoBehaviour {
	/// <summary>
	/// The selected page index is static, so the carousel reopens on the last ship chosen.
	/// </summary>
	public static int _selectNum;   
	public static UIShipHangar Instance;
    public DragToObjectRotSnap dragControl;
	public TextMesh atkText, defText, evadeText, supplyText;
	public DCTab infoTab;
	public List<UIShipHangarSlot> shipSlotList;
	
	public static DCAction onPageChange;
	public static DCAction onFormationChange;
	public static int   modeNum = 0;
	
	private UserData ud;
	/// <summary>
	/// -1 means no page has been laid out yet, which forces a full layout in OnPageChange.
	/// </summary>
	private int  oldPage = -1;
    
	void Awake() {
		Instance = this;
	}
	
	public void Reinit() {
		oldPage = -1;
		Init();
	}

	public void Init() {
		ud = DataClass.Instance.userData;
		// With no ships, the empty info tab is shown and only the build-complete handler is hooked;
		// OnDisable returns early in this case.
		if(ud.shipList.Count==0) {
			infoTab.TabSelect(1);
			for(int i=0; i<shipSlotList.Count; i++) shipSlotList[i].gameObject.SetActive(false);
			DataClass.Instance.OnShipBuildComplete.OnAction -= OnShipBuildComplete;
			DataClass.Instance.OnShipBuildComplete.OnAction += OnShipBuildComplete;
			return;
		}
		infoTab.TabSelect(0);
        dragControl.OnPageChange.OnAction += OnPageChange;
		onFormationChange.OnAction += RefreshUI;

		UpdateUI();
		
		DataClass.Instance.OnShipBuildComplete.OnAction += OnShipBuildComplete;
	}
	void OnEnable() {
		if(!StartFlag.isStart) return;
		
		DataClass.Instance.userData.currentFleetNum.OnValChange += OnFormationChange;
	}
	
	void OnDisable() {
		ud = DataClass.Instance.userData;
		if(ud.shipList.Count==0) return;
		modeNum = 0;
		shipSlotList[1].RefreshUI();
		
		oldPage = -1;
		dragControl.OnPageChange.OnAction -= OnPageChange;
		onFormationChange.OnAction -= RefreshUI;
		
		DataClass.Instance.OnShipBuildComplete.OnAction -= OnShipBuildComplete;
		DataClass.Instance.userData.currentFleetNum.OnValChange -= OnFormationChange;
	}	

	void OnFormationChange(int num) {
		shipSlotList[0].RefreshUI();
		shipSlotList[1].RefreshUI();
		shipSlotList[2].RefreshUI();
		
		StateChange();
		
	}
	
	void UpdateUI() {
		dragControl.minAngle = -5f;
		// The rotation limits allow 5 degrees of overshoot on each side; with 4 ships and a
		// snapAngle of 20 the range is -5 to 65.
		dragControl.maxAngle = (ud.shipList.Count-1)*dragControl.snapAngle +5f;
        
		dragControl.MoveToPage(_selectNum, false);
		
		OnPageChange(_selectNum);
	}

    public void RefreshUI() {
        shipSlotList[1].RefreshUI();
        StateChange();
    }

    public void UpdateSlot() {
    }
	
	void OnPageChange(int num) {
		_selectNum = num;
		
		if(oldPage==-1) {
			//there is no prev oldPage
			shipSlotList[3].gameObject.SetActive(false);
			// Slots 0 to 2 take the previous, selected and next pages; UpdatePageSlot hides a
			// neighbour that falls outside the ship list.
			UpdatePageSlot(shipSlotList[0], _selectNum-1);
			UpdatePageSlot(shipSlotList[1], _selectNum);
			UpdatePageSlot(shipSlotList[2], _selectNum+1);

		}
		else {
			//position slot
			UIShipHangarSlot selectSlot = shipSlotList[0];
			UIShipHangarSlot newSlot = shipSlotList[3];
			// The four slots form a ring. Moving back, spare slot 3 is filled with the page before
			// and moved to the front, which leaves the old slot 2 as the new spare.
			if(_selectNum<oldPage) {
				//insert new card at front
				shipSlotList.Remove(newSlot);
				UpdatePageSlot(newSlot, _selectNum- 1);
				shipSlotList.Insert(0, newSlot);
				
			}
			else if(_selectNum>oldPage) {
				//insert new card at back
				UpdatePageSlot(shipSlotList[3], _selectNum + 1);
				// Moving forward, slot 3 is filled with the next page and the old slot 0 moves to
				// the back to become the new spare.
				shipSlotList.Remove(selectSlot);
				shipSlotList.Add(selectSlot);
				
			}
		}
		oldPage = _selectNum;
		//update info
		StarShipConst shipConst = ConstData<StarShipConst>.dict[ud.shipList[_selectNum].shipId];
	    atkText.text = shipConst.atk.ToString();
	    defText.text = shipConst.def.ToString();
	    evadeText.text = shipConst.evade.ToString()+"%";
	    supplyText.text = shipConst.reqSupply.ToString();
		
		onPageChange.doAction();
	}
	
	void UpdatePageSlot(UIShipHangarSlot slot, int pageNum) {
		if(pageNum<0 || pageNum>=ud.shipList.Count) {
			slot.gameObject.SetActive(false);
			return;
		}
		// Each page sits at its own fixed angle, so rotating the pivot brings it to the front;
		// with a snapAngle of 20, page 2 is at 132 degrees.
		slot.transform.localEulerAngles = new Vector3(0f, 172f-pageNum*dragControl.snapAngle, 0f);
		slot.Init(ud.shipList[pageNum]);
		slot.gameObject.SetActive(true);
	}

    public void StateChange() {
        if (modeNum == 0) {
            dragControl.enabled = true;
        }
        else {
			// Snaps to the current page before locking, so a carousel caught mid-drag ends on a
			// whole page.
			dragControl.MoveToPage(dragControl._currentPage, false);
            dragControl.enabled = false;
        }
    }

    void OnShipBuildComplete(string shipId) {
        DCLog.Log("shipBuild");
        //update rotate control range
        dragControl.maxAngle = (ud.shipList.Count-1)*dragControl.snapAngle +5f;
		//update disable slot pos
        if(_selectNum==ud.shipList.Count-2) UpdatePageSlot(shipSlotList[2], _selectNum+1);

		// The first ship built means page hooks were never set up, so the whole view is reinitialised.
		if(ud.shipList.Count==1) {
			_selectNum = 0;
			DataClass.Instance.OnShipBuildComplete.OnAction -= OnShipBuildComplete;
			Reinit();
		}
	}

    public void ButtonAct_AssignParts() {
		GameControl.Instance.currentFsm.SendEvent("ASSIGN");
    }

    public void Close_AssignParts() {
        MenuProvider.Instance.OpenMenu("MenuShipSlotNormal");
        MenuProvider.Instance.CloseMenu("MenuShipSlotAssign");
        MenuProvider.Instance.StateChange("MenuShipHangar", "hangar");
    }
}
