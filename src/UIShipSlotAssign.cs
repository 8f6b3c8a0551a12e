/*
 * Fills the four slot rows of the selected ship and routes a slot click to the part or crew
 * picker. The ship is the one at UIShipHangar._selectNum. It is kept in static fields so other
 * screens can read it, and it is read again on each enable or Refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShipSlotAssign : MonoBehaviour {

	public static UIShipSlotAssign Instance ;

	public UIShipPartsSlot[] weaponSlot ;
	public UIShipPartsSlot[] addonSlot ;
	public UIShipPartsSlot[] crewSlot ;
	public UIShipPartsSlot[] thrustSlot ;


	public static StarShipData _shipData;
	public static StarShipConst _shipConst;

	// Use this for initialization
	void Awake () {
		Instance = this ;

	}
	
	void OnEnable () {
		UpdateUI();
	}

	public void ButtonAct_Back(){
		GameControl.Instance.currentFsm.SendEvent("BACK");
	}


	public void Refresh(){
		UpdateUI();
	}


	void UpdateUI(){

		_shipData  = DataClass.Instance.userData.shipList[UIShipHangar._selectNum];
		_shipConst = ConstData<StarShipConst>.dict[_shipData.shipId];

		UpdateSlotList(weaponSlot , _shipData.weaponList , ConstData<StarShipConst>.dict[_shipData.shipId].slotNumWeapon );
		UpdateSlotList(addonSlot , _shipData.addonList , ConstData<StarShipConst>.dict[_shipData.shipId].slotNumAddon );
		UpdateSlotList(crewSlot , _shipData.crewList , ConstData<StarShipConst>.dict[_shipData.shipId].slotNumCrew );
		UpdateSlotList(thrustSlot , _shipData.thrusterList , ConstData<StarShipConst>.dict[_shipData.shipId].slotNumThruster );

	}

	/// <summary>
	/// Slots at or past maxCount are hidden. Slots within maxCount but past the end of the list get
	/// null, which Init also hides. With 4 slots, a maxCount of 3 and a 2-entry list, slots 0 and 1
	/// show parts and slots 2 and 3 are hidden.
	/// </summary>
	void UpdateSlotList(UIShipPartsSlot[] slots  , List<string> partList , int maxCount)
	{
		for(int i = 0 ; i < slots.Length ; i++){
			if(i >= maxCount){
				slots[i].gameObject.SetActive(false);
			}else{
				slots[i].gameObject.SetActive(true);
				
				slots[i].Init( i >= partList.Count ? null : partList[i] ,  i );
			}
		}
	}


	/// <summary>
	/// Picks the ship list that matches the slot's type, initialises the part or crew picker with
	/// that list and the slot index, then moves the state machine to the assign screen.
	/// </summary>
	public void OpenSlotAssignMenu(UIShipPartsSlot slot){
	
		List<string> partList = null;
		
		switch(slot.partsType){
			case PartsSlotType.Weapon :
				partList = _shipData.weaponList;
				break;
			case PartsSlotType.Addon :
				partList = _shipData.addonList;
				break;
			case PartsSlotType.Thruster :
				partList = _shipData.thrusterList;
				break;
			case PartsSlotType.Crew :
				partList = _shipData.crewList;
				break;
		}
		
		
		if(slot.partsType != PartsSlotType.Crew){
			

			UIPartsList.Init(slot.partsType, _shipConst , false, partList , slot._slotIndex);
			
			GameControl.Instance.currentFsm.SendEvent("PART_ASSIGN");
			
		}else{
			UICrewList.Init(_shipData , partList , slot._slotIndex);
			
			GameControl.Instance.currentFsm.SendEvent("CREW_ASSIGN");
		}
	}

}
