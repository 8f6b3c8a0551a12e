/*
 * Drop target that takes an item dragged from the "topParts" group off the ship hangar, either by
 * detaching a part or by dismissing a crew member.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UIPartsDropBox :MonoBehaviour, IDropHandler {
	public UIShipHangarAdv shipHangar;
	public bool isCrewType;
	public bool isRef;
	
	public void OnDrop(PointerEventData eventData) {
		if(String.IsNullOrEmpty(UIDragDropManage.dragFromID)) return;
		
		if(UIDragDropManage.dragFromGroup=="topParts") {
			// A reference box follows the hangar's current slot type; any other box follows its
			// own isCrewType flag.
			if(isRef) {
				if(UIShipHangarAdv._currentSlotType==PartsSlotType.Crew) shipHangar.DismissCrew(UIDragDropManage.dragFromIndex);
				else shipHangar.DetachParts(UIDragDropManage.dragFromIndex);
			}
			else {
				if(!isCrewType) shipHangar.DetachParts(UIDragDropManage.dragFromIndex);
				else shipHangar.DismissCrew(UIDragDropManage.dragFromIndex);
			}
		}
    }
}
