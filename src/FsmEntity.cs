/*
 * Clones the FSM's game object under a parent, strips the "(Clone)" suffix and returns the copy's
 * FsmEntity; DestroyFsmObj destroys this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class FsmEntity : MonoBehaviour {
	
	public int layerNum = 0;
	public PlayMakerFSM fsm;
	public List<string> staticMenuNames;

	public FsmEntity InstaceFsmObj(Transform parent)
	{
		GameObject obj = Object.Instantiate(fsm.gameObject) as GameObject;
		obj.transform.SetParent(parent);
		obj.name = obj.name.Replace("(Clone)",string.Empty);
		return obj.GetComponent<FsmEntity>();
	}
	
	public void DestroyFsmObj()
	{
		Object.Destroy(gameObject);
	}
}
