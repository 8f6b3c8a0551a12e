/*
 * Runs a menu through an Animator instead of tweens. Open marks it open (state 2) and activates
 * it. Close plays the "close" state from its start and marks the menu closing. AnimEnd sets state
 * 0 and destroys or deactivates the object. Only the first IMenuAnimEventReceiver on eventReciever
 * is notified.
 */
using UnityEngine;

public class MenuAnimator : MonoBehaviour, IMenu {
	public GameObject eventReciever;
	public GameObject[] prefab;
	public Transform[] pos;
	public bool dontDestroy;

	private	int			_stateNum;
	private System.Action _callback;

	/// <summary>
	/// The callback set here runs on each accepted Close, before the close animation starts.
	/// </summary>
	public void Init(System.Action callback){
		_callback = callback;
	}
	public void SoundPop(string name)
	{
		DCUtility.soundPopAtOrigin (name);
	}
	public void Open(){
		if(eventReciever!=null)
			eventReciever.GetComponent<IMenuAnimEventReceiver> ().DoOnOpen ();
		_stateNum = 2;
		this.gameObject.SetActive (true);
	}
	public void Close(){

		// Close is ignored unless the menu is open, so repeated calls don't restart the animation.
		if (GetMenuState () != 2)
			return;

		if(eventReciever!=null)
			eventReciever.GetComponent<IMenuAnimEventReceiver> ().DoOnClose ();
		_stateNum = 1;
		if(_callback!=null)
			_callback ();
		GetComponent<Animator> ().Play ("close",0,0);
	}

	public void SwitchState(string stateName){
		if(eventReciever!=null)
			eventReciever.GetComponent<IMenuAnimEventReceiver> ().DoOnStateChange (stateName);
	}
	public int GetMenuState(){
		return _stateNum;
	}

	public void PopPtc(int num){

		// Spawns prefab[num] under the UIAnchor object, at the world position and with the local
		// scale of pos[num], and with no rotation.
		Transform ptc = (Transform)Instantiate (prefab [num]).transform;
		Transform anchor = UIAnchor.GetUIAnchor ("UIAnchor").transform;
		ptc.SetParent (anchor);

		ptc.position = pos[num].position;
		ptc.localScale = pos[num].localScale;
		ptc.rotation = Quaternion.identity;
	}
	
	public void ButtonAct_Close()
	{
		// Only an open menu can be closed this way; MenuProvider then destroys or closes it
		// depending on dontDestroy.
		if (GetMenuState () != 2)
			return;

		if (!dontDestroy)
		{
			MenuProvider.Instance.DestroyMenu(transform);
		}
		else
		{
			MenuProvider.Instance.CloseMenu(transform);
		}
	}

	public void AnimEnd()
	{
		_stateNum = 0;
		
		if (!dontDestroy)
		{
			Destroy(gameObject);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	private void BackEvent()
	{
		ButtonAct_Close();
	}
}
