/*
 * Shows a short stacked list of item pickups, with one row per item type and a running "+N" total.
 * PlayerTakeItem adds to the matching row or appends a new row below the others. Update removes
 * the top row every lineDownInterval seconds, sliding it off to the left and moving the remaining
 * rows up. Rows are ItemGetDisplay structs, so any changed copy has to be written back into
 * slotList.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;


public class UIGetItemList : MonoBehaviour {

	public static UIGetItemList Instance;

	public Transform startPoint;

	public float interval = 90f;
	public float lineDownInterval = 2f;

	[System.Serializable]
	public struct ItemGetDisplay{
		public string id;
		public Transform anchor;
		public TextMesh itemEffectText;
		[NonSerialized] public int currentValue;

		public void UpdateText(int num){
			anchor.gameObject.SetActive (true);
			currentValue += num;
			itemEffectText.text = string.Format ("+{0}", currentValue);
		}
		public void MoveTo(Vector3 pos, bool hasUpMoveAnim){
			if (hasUpMoveAnim) {
				anchor.DOKill ();
				anchor.localPosition = pos + new Vector3(0,-90f,0);
				anchor.DOLocalMove(pos,0.2f);
			} else {
				anchor.localPosition = pos;
			}
		}

		public void UpMove(Vector3 targetPos){
				anchor.DOKill ();
				anchor.DOLocalMove(targetPos,0.2f);
		}

		public void DisableAnchor(){
			currentValue = 0;
			anchor.gameObject.SetActive (false);
		}

		public void DisappearMove(){
			anchor.DOLocalMoveX (-300f,0.2f).OnComplete(DisableAnchor);
		}
	}
	public Dictionary<string , ItemGetDisplay> itemSlotDict;
	public ItemGetDisplay[] itemGetDisplay;
	private List<ItemGetDisplay> slotList;

	float nextLineDownTime;

	void Awake () {
		Instance = this;

		if (itemSlotDict == null) {
			itemSlotDict = new Dictionary<string , ItemGetDisplay> ();
		} else {
			itemSlotDict.Clear();
		}
		for (int i = 0; i < itemGetDisplay.Length; i++) {
			// Add throws when two entries share an id.
			itemSlotDict.Add (itemGetDisplay [i].id, itemGetDisplay [i]);
		}
	}

	void OnEnable(){
		
		if (slotList == null) {
			slotList = new List<ItemGetDisplay>();
		}
		slotList.Clear ();

		for (int i = 0; i < itemGetDisplay.Length; i++) {
			// Stops running slides and hides every row, so a re-enabled list starts empty with all
			// counts at zero.
			itemGetDisplay [i].anchor.DOKill ();
			itemGetDisplay [i].DisableAnchor ();
		}

	}


	public void PlayerTakeItem(ItemBoxType itemType, int effectNum){

		// With three or more rows already shown, the timer is set to 0 so the next Update drops
		// the top row at once; otherwise each pickup restarts the countdown.
		if (slotList.Count >= 3) {
			nextLineDownTime = 0;
		} else {
			nextLineDownTime = Time.time + lineDownInterval;
		}
		// This throws if no display is registered under the type's name. New rows copy the
		// dictionary entry, whose currentValue is never changed, so their count starts at zero.
		ItemGetDisplay targetSlot = itemSlotDict [itemType.ToString ()];

		int alreadySameItemIndex = -1;
		for (int i = 0; i < slotList.Count; i++) {
			if (slotList [i].id == targetSlot.id) {
				alreadySameItemIndex = i;
				break;
			}
		}

		if (alreadySameItemIndex >= 0) {
			ItemGetDisplay sameSlot = slotList [alreadySameItemIndex];
			sameSlot.UpdateText (effectNum);
			// The struct copy must be stored back, or the new total would be lost.
			slotList [alreadySameItemIndex] = sameSlot;
		} else {
			targetSlot.UpdateText (effectNum);
			slotList.Add (targetSlot);
			// Row k (counting from 0) sits interval*k below startPoint. With interval 90 the third
			// row goes to y-180 and rises there from 90 lower over 0.2 s.
			targetSlot.MoveTo (startPoint.localPosition + new Vector3 (0, -(slotList.Count - 1) * interval,0), true);
		}
	}


	public void Update () {
		if (slotList == null || slotList.Count == 0) {
			return;
		}

		if (Time.time >= nextLineDownTime) {
			nextLineDownTime = Time.time + lineDownInterval;

			slotList [0].DisappearMove ();
			slotList.RemoveAt (0);
			for (int i = 0; i < slotList.Count; i++) {
				// Each remaining row shifts up one slot to match its new index.
				slotList [i].UpMove(startPoint.localPosition + new Vector3 (0, -i * interval, 0));
			}
		}


	}
}
