/*
 * On enable, writes the current destroyed-ship count into the text and, one second later, calls
 * Close on the MeneMsgShipDestroy component. Disabling the object stops the pending wait.
 */
using UnityEngine;
using System.Collections;

public class UIMsgShipDestroy : MonoBehaviour 
{
    public TextMesh msg;
    
	void Start () 
    {

    }
	
	void Update () 
    {

	}

    void OnEnable()
    {
        msg.text = string.Format("DESTORY {0}", GameData.currentDestroyShip.Val);
        StartCoroutine(WaitClosePop(1.0f));
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator WaitClosePop(float timer)
    {
        yield return new WaitForSeconds(timer);
        
        GetComponent<MeneMsgShipDestroy>().Close();
    }

}
