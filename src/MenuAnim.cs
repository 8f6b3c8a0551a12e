/*
 * Plays open and close transitions for a menu by tweening Transform local positions and
 * SpriteRenderer colors with DOTween, and notifies IMenuAnimEventReceiver components on a receiver
 * object. Its logic matches MenuAnchorAnim except that positions come from localPosition and move
 * with DOLocalMove. Init stores resting positions and colors and chooses the single tween that
 * ends last to advance the state: 0 closed, 3 opening, 2 open, 1 closing. Closing ends by
 * destroying or deactivating the GameObject, and linked menus follow each Open and Close.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MenuAnim : MonoBehaviour, IMenu
{
	// -------------------------------------
	[System.Serializable]
	public struct AnimColorData
	{
		public SpriteRenderer sprite;
		/// <summary>
		/// Opening from closed sets openColor and then fades to the color captured at Init; closing
		/// fades to closeColor.
		/// </summary>
		public Color32 openColor, closeColor;
		public float openAnimTime, openDelayTime;
		public float closeAnimTime, closeDelayTime;
		public Ease openEase, closeEase;
	}
	[System.Serializable]
	public struct AnimData
	{
		public Transform anchorTrans;
		/// <summary>
		/// Offsets are relative to the localPosition saved in Init: opening starts at that position
		/// plus openOffset, and closing ends at it plus closeOffset.
		/// </summary>
		public Vector3 openOffset, closeOffset;
		public float openAnimTime, openDelayTime;
		public float closeAnimTime, closeDelayTime;
		public Ease openEase, closeEase;
	}
	// -------------------------------------

	public GameObject _eventReciever;
	/// <summary>
	/// These lists are built once in Init and indexed like the two data arrays. isOverlaped flags
	/// color sprites on the same GameObject as a position anchor.
	/// </summary>
	List<Vector3>   pos;
	List<Color32>   color;
	List<bool>		isOverlaped;


	/// <summary>
	/// SetUpdate(true) on every tween lets them run while Time.timeScale is 0.
	/// </summary>
	public bool isRealTime;
	/// <summary>
	/// When set, OnEnable opens the menu. The activation inside Open re-enters OnEnable, but the
	/// state of 3 blocks a second run.
	/// </summary>
	public bool enableWithOpen;
	public bool disableAndDestroy;
	public bool isDebug;

	public AnimData[] animData;
	public AnimColorData[] animColorData;
	public GameObject[] linkedMenu;

	/// <summary>
	/// Color entries use index i + animData.Length, so a single index covers both arrays.
	/// </summary>
	int openCompleteAnimIndex;
	int closeCompleteAnimIndex;

	bool inited;
	private	int		_menuStateNum = 0;
	public int GetMenuState(){ return _menuStateNum; }

	//-------------------------------------
	public virtual void OnOpen(){
		if (_eventReciever == null)	return;
		// Receivers are fetched only when at least one exists on the object, and each of them gets
		// DoOnOpen.
		if (_eventReciever != null && _eventReciever.GetComponent<IMenuAnimEventReceiver>() != null)	{
			IMenuAnimEventReceiver[] receiver = _eventReciever.GetComponents<IMenuAnimEventReceiver>();
			if (receiver != null)	{
				for (int i = 0; i < receiver.Length; i++) receiver [i].DoOnOpen ();
			}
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
		// Init runs here as well as in Awake because these methods may be called while the object
		// is still inactive.
		if (!inited) Init();
		if (_menuStateNum < 2)	{
			int currentMenuState = _menuStateNum;
			// The state is set before callbacks and linked menus run, so nested Open calls see 3
			// and return.
			_menuStateNum = 3;
			OnOpen ();
			for (int i = 0 ; i < linkedMenu.Length ; i ++)	linkedMenu[i].GetComponent<IMenu>().Open();

			for (int i = 0; i < animData.Length; i++)
			{
				DOTween.Kill (animData [i].anchorTrans);
				// The element is placed at its start offset only when fully closed; reopening
				// mid-close continues from the current position.
				if( currentMenuState < 1 )
					animData [i].anchorTrans.SetLocalPosition(pos [i] + animData [i].openOffset);
				// The tween chosen in Init is the only one that sets state 2 on completion.
				if(i == openCompleteAnimIndex){
					animData [i].anchorTrans.DOLocalMove(pos [i], animData [i].openAnimTime)
						.SetEase (animData [i].openEase).SetDelay (animData [i].openDelayTime)
						.OnComplete (()=>{_menuStateNum = 2;}).SetUpdate (isRealTime);
						
				}
				else{
					animData [i].anchorTrans.DOLocalMove(pos [i], animData [i].openAnimTime)
						.SetEase (animData [i].openEase).SetDelay (animData [i].openDelayTime)
						.SetUpdate (isRealTime);
					
				}
			}

			for (int i = 0; i < animColorData.Length; i++)
			{
				// Skipped for sprites flagged in isOverlaped.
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
		// Both open (2) and opening (3) menus accept Close, and their active tweens are replaced.
		if (_menuStateNum > 1)	{
			_menuStateNum = 1;
			OnClose ();
			for (int i = 0 ; i < linkedMenu.Length ; i ++)	linkedMenu[i].GetComponent<IMenu>().Close();

			for (int i = 0; i < animData.Length; i++)
			{	
				DOTween.Kill (animData [i].anchorTrans);
				// Completion of this tween sets state 0 and calls CloseEnd.
				if(i == closeCompleteAnimIndex){
					animData[i].anchorTrans.DOLocalMove(pos[i] + animData[i].closeOffset,animData[i].closeAnimTime)
					.SetEase(animData[i].closeEase).SetDelay (animData [i].closeDelayTime)
						.OnComplete (()=>{_menuStateNum = 0; CloseEnd ();}).SetUpdate (isRealTime);
						
				}
				else{
					animData[i].anchorTrans.DOLocalMove(pos[i] + animData[i].closeOffset,animData[i].closeAnimTime)
							.SetEase(animData[i].closeEase).SetDelay (animData [i].closeDelayTime)
									.SetUpdate (isRealTime);
				}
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
	public void SwitchState(string stateName){
		OnStateChange (stateName);
	}
	//-------------------------------------
	void Init(){
		pos = new List<Vector3> ();
		color = new List<Color32> ();
		isOverlaped = new List<bool> ();

		// Because of the strict comparison against a starting value of -1, the first entry always
		// wins and later entries win only with a longer time plus delay. For example, position
		// entries at 0.2+0.3 and 0.5+0 tie at 0.5, so index 0 is kept.
		float longestOpen = -1f;
		float longestClose = -1f;
		for (int i = 0; i < animData.Length; i++){
			pos.Add (animData [i].anchorTrans.localPosition);
			if (animData[i].openAnimTime + animData[i].openDelayTime > longestOpen){
				openCompleteAnimIndex = i;
				longestOpen = animData[i].openAnimTime + animData[i].openDelayTime;
			}
			if (animData[i].closeAnimTime + animData[i].closeDelayTime > longestClose){
				closeCompleteAnimIndex = i;
				longestClose = animData[i].closeAnimTime + animData[i].closeDelayTime;
			}
		}
		inited = true;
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
	/// Returns true when the color sprite's GameObject is any animData anchor's GameObject.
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
		if (enableWithOpen)	Open();
	}
	void OnDisable(){
		// Resetting to closed here makes the next Open replay from the start offsets.
		_menuStateNum = 0;
	}
	/// <summary>
	/// Destroying removes the object, while deactivating keeps it for a later Open.
	/// </summary>
	void CloseEnd(){
		if (disableAndDestroy)	Destroy (this.gameObject);
		else					gameObject.SetActive(false);
	}

}
