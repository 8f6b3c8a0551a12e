/*
 * Drop target that dismisses a crew member from the mine view when a drag from the "topCrews"
 * group with a non-empty ID ends on it, using the dragged item's index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UIMineCrewDropBox :MonoBehaviour, IDropHandler {
	public UIResMineAdv mineUI;
	
    public void OnDrop(PointerEventData eventData) {
		if(String.IsNullOrEmpty(UIDragDropManage.dragFromGroup)) return;
		if(UIDragDropManage.dragFromGroup!="topCrews") return;
		if(String.IsNullOrEmpty(UIDragDropManage.dragFromID)) return;
		
		mineUI.DismissCrew(UIDragDropManage.dragFromIndex);
    }
}
