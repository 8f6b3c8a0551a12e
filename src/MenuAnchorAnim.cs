/*
 * Plays open and close transitions for a UI menu by tweening RectTransform anchored positions and
 * SpriteRenderer colors with DOTween, and tells IMenuAnimEventReceiver components on a receiver
 * object about each step. Init records every element's resting position and color and picks the
 * tween that ends last, and only that tween's completion moves the menu state on. The state is 0
 * closed, 3 opening, 2 open and 1 closing. Open acts from 0 or 1, and Close acts from 2 or 3. A
 * finished close disables or destroys the GameObject, and linked menus are opened and closed along
 * with this one.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MenuAnchorAnim : MonoBehaviour, IMenu
{
	// -------------------------------------
	[System.Serializable]
	public struct AnimColorData
	{
		public SpriteRenderer sprite;
		/// <summary>
		/// When opening from fully closed, the sprite is first set to openColor and then tweened
		/// back to the color it had at Init; closing tweens it to closeColor.
		/// </summary>
		public Color32 openColor, closeColor;
		/// <summary>
		/// Time plus delay decides which entry's tween finishes the open or close; see Init.
		/// </summary>
		public float openAnimTime, openDelayTime;
		public float closeAnimTime, closeDelayTime;
		public Ease openEase, closeEase;
	}
	[System.Serializable]
	public struct AnimData
	{
		public RectTransform anchorTrans;
		/// <summary>
		/// Opening moves from the Init position plus openOffset back to the Init position; closing
		/// moves to the Init position plus closeOffset.
		/// </summary>
		public Vector3 openOffset, closeOffset;
		public float openAnimTime, openDelayTime;
		public float closeAnimTime, closeDelayTime;
		public Ease openEase, closeEase;
	}
	[System.Serializable]
	public struct AnimScaleData
	{
		public RectTransform anchorTrans;
		public Vector3 openOffset, closeOffset;
		public float openAnimTime, openDelayTime;
		public float closeAnimTime, closeDelayTime;
		public Ease openEase, closeEase;
	}
	// -------------------------------------

	public GameObject _eventReciever;
	/// <summary>
	/// When true, SetUpdate(true) makes the tweens ignore Time.timeScale.
	/// </summary>
	public bool isRealTime;
	/// <summary>
	/// When set, OnEnable calls Open. The SetActive(true) at the end of Open also fires OnEnable,
	/// but the state is already 3 by then, so that second Open does nothing.
	/// </summary>
	public bool openWithEnable;
	public bool disableAndDestroy;

	/// <summary>
	/// These lists are filled in Init and indexed like animData and animColorData. isOverlaped
	/// marks color sprites whose GameObject is also an animData anchor.
	/// </summary>
	List<Vector3>   pos;
	List<Color32>   color;
	List<bool>		isOverlaped;

	public AnimData[] animData;
	public AnimColorData[] animColorData;
	public GameObject[] linkedMenu;

	/// <summary>
	/// This is the index of the last-ending tween. Color entries are numbered after the position
	/// entries, so color entry i is i + animData.Length.
	/// </summary>
	int openCompleteAnimIndex;
	int closeCompleteAnimIndex;

	bool inited;
	private	int		_menuStateNum = 0;

	public int GetMenuState(){ return _menuStateNum; }

	//-------------------------------------
	public virtual void OnOpen(){
		if (_eventReciever == null)	return;
		IMenuAnimEventReceiver[] receiver = _eventReciever.GetComponents<IMenuAnimEventReceiver>();
		if (receiver != null)	{
			for (int i = 0; i < receiver.Length; i++) receiver [i].DoOnOpen ();
		}
	}
	public virtual void OnClose(){
		if (_eventReciever == null)	return;
		IMenuAnimEventReceiver[] receiver = _eventReciever.GetComponents<IMenuAnimEventReceiver>();
		if (receiver != null)	{
			for (int i = 0; i < receiver.Length; i++) receiver [i].DoOnClose ();
		}
	}
	public virtual void OnStateChange(string stateName){
		if (_eventReciever == null)	return;
		IMenuAnimEventReceiver[] receiver = _eventReciever.GetComponents<IMenuAnimEventReceiver>();
		if (receiver != null)	{
			for (int i = 0; i < receiver.Length; i++) receiver [i].DoOnStateChange (stateName);
		}
	}

	//-------------------------------------
	public void Open()
	{
		// Open and Close can run before Awake, for example on an object that has never been
		// active, so Init is ensured here.
		if (!inited) Init();
		if (_menuStateNum < 2)	{
			int currentMenuState = _menuStateNum;
			// The state is set to 3 before receivers and linked menus are called, so a re-entrant
			// Open from them is ignored.
			_menuStateNum = 3;
			OnOpen ();
			for (int i = 0 ; i < linkedMenu.Length ; i ++)	linkedMenu[i].GetComponent<IMenu>().Open();

			for (int i = 0; i < animData.Length; i++)
			{
				DOTween.Kill (animData [i].anchorTrans);
				// Only a fully closed menu snaps to its start offset. Reopening during a close
				// (state 1) carries on from wherever each element currently is.
				if( currentMenuState < 1 )
					animData [i].anchorTrans.anchoredPosition3D = pos [i] + animData [i].openOffset;
				// Only this tween sets state 2 when it completes.
				if(i == openCompleteAnimIndex){
					animData [i].anchorTrans.DOAnchorPos3D(pos [i], animData [i].openAnimTime)
						.SetEase (animData [i].openEase).SetDelay (animData [i].openDelayTime)
						.OnComplete (()=>{_menuStateNum = 2;}).SetUpdate (isRealTime);
				}
				else{
					animData [i].anchorTrans.DOAnchorPos3D(pos [i], animData [i].openAnimTime)
						.SetEase (animData [i].openEase).SetDelay (animData [i].openDelayTime)
						.SetUpdate (isRealTime);
				}
			}

			for (int i = 0; i < animColorData.Length; i++)
			{
				// Sprites that share a GameObject with a position anchor skip this kill.
				if(!isOverlaped[i])	DOTween.Kill (animColorData[i].sprite);
				if( currentMenuState < 1 )
					animColorData [i].sprite.color  = animColorData [i].openColor;
				
				if(i + animData.Length == openCompleteAnimIndex){
					animColorData[i].sprite.DOColor (color[i], animColorData[i].openAnimTime).
					SetEase(animColorData[i].openEase).SetDelay (animColorData[i].openDelayTime)
						.OnComplete (()=>{_menuStateNum = 2;}).SetUpdate (isRealTime);
				}
				else{
					animColorData[i].sprite.DOColor (color[i], animColorData[i].openAnimTime).
					SetEase(animColorData[i].openEase).SetDelay (animColorData[i].openDelayTime)
						.SetUpdate (isRealTime);
				}
				
			}
			if (!gameObject.activeSelf) gameObject.SetActive (true);
		}
	}

	public void Close()
	{
		if (!inited) Init();
		// A menu that is still opening (3) can be closed as well; its running tweens are killed
		// and replaced.
		if (_menuStateNum > 1)	{
			_menuStateNum = 1;
			OnClose ();
			for (int i = 0 ; i < linkedMenu.Length ; i ++)	linkedMenu[i].GetComponent<IMenu>().Close();

			for (int i = 0; i < animData.Length; i++)
			{	
				DOTween.Kill (animData [i].anchorTrans);
				// Only the last-ending close tween sets state 0 and calls CloseEnd.
				if(i == closeCompleteAnimIndex){
					animData[i].anchorTrans.DOAnchorPos3D(pos[i] + animData[i].closeOffset,animData[i].closeAnimTime)
					.SetEase(animData[i].closeEase).SetDelay (animData [i].closeDelayTime)
						.OnComplete (()=>{_menuStateNum = 0; CloseEnd ();}).SetUpdate (isRealTime);
				}
				else{
					animData[i].anchorTrans.DOAnchorPos3D(pos[i] + animData[i].closeOffset,animData[i].closeAnimTime)
							.SetEase(animData[i].closeEase).SetDelay (animData [i].closeDelayTime)
									.SetUpdate (isRealTime);}
			}

			for (int i = 0; i < animColorData.Length; i++)
			{
				if(!isOverlaped[i])	DOTween.Kill (animColorData[i].sprite);
				if(i + animData.Length == closeCompleteAnimIndex){
					animColorData[i].sprite.DOColor (animColorData[i].closeColor, animColorData[i].closeAnimTime).
						SetEase(animColorData[i].closeEase).SetDelay (animColorData [i].closeDelayTime)
						.OnComplete (()=>{_menuStateNum = 0; CloseEnd ();})
						.SetUpdate (isRealTime);
				}
				else{
					animColorData[i].sprite.DOColor (animColorData[i].closeColor, animColorData[i].closeAnimTime).
						SetEase(animColorData[i].closeEase).SetDelay (animColorData [i].closeDelayTime)
									.SetUpdate (isRealTime);}
				
			}

		}
	}
	void CloseEnd(){
		// Deactivating also runs OnDisable, which resets the state to 0.
		if (disableAndDestroy)	Destroy (this.gameObject);
		else					gameObject.SetActive(false);
	}

	public void SwitchState(string stateName){
		OnStateChange (stateName);
	}
	//-------------------------------------
	void Init(){
		pos = new List<Vector3> ();
		color = new List<Color32> ();
		isOverlaped = new List<bool> ();

		// Starting at -1 means the first entry is always chosen, even with zero time. Ties keep
		// the earlier index because the test is strict. For example, with animData times 0.3+0.1
		// and 0.2+0 and one color entry at 0.5+0, the open index is 0, stays 0, and then becomes
		// 0+2=2.
		float longestOpen = -1f;
		float longestClose = -1f;
		for (int i = 0; i < animData.Length; i++){
			pos.Add (animData [i].anchorTrans.anchoredPosition3D);
			if (animData[i].openAnimTime + animData[i].openDelayTime > longestOpen){
				openCompleteAnimIndex = i;
				longestOpen = animData[i].openAnimTime + animData[i].openDelayTime;
			}
			if (animData[i].closeAnimTime + animData[i].closeDelayTime > longestClose){
				closeCompleteAnimIndex = i;
				longestClose = animData[i].closeAnimTime + animData[i].closeDelayTime;
			}
		}
		for (int i = 0; i < animColorData.Length; i++){
			color.Add (animColorData [i].sprite.color);
			isOverlaped.Add (IsOverlapTarget(i));
			if (animColorData[i].openAnimTime + animColorData[i].openDelayTime > longestOpen){
				openCompleteAnimIndex = i + animData.Length;
				longestOpen = animColorData[i].openAnimTime + animColorData[i].openDelayTime;
			}
			if (animColorData[i].closeAnimTime + animColorData[i].closeDelayTime > longestClose){
				closeCompleteAnimIndex = i + animData.Length;
				longestClose = animColorData[i].closeAnimTime + animColorData[i].closeDelayTime;
			}
		}
		inited = true;
	}
	/// <summary>
	/// Compares GameObjects, so a sprite on the same object as any position anchor counts.
	/// </summary>
	bool IsOverlapTarget(int animColorindex){
		for (int i = 0 ; i < animData.Length ; i ++){
			if (animData [i].anchorTrans.gameObject == animColorData [animColorindex].sprite.gameObject)	return true;
		}
		return false;
	}
	//-------------------------------------
	void Awake(){
		if (!inited) 	Init();
	}
	// -------------------------------------
	void OnEnable(){
		if (openWithEnable)	Open();
	}
	void OnDisable(){
		// Any disable marks the menu closed, so the next Open snaps its elements to their start
		// offsets again.
		_menuStateNum = 0;
	}
}
