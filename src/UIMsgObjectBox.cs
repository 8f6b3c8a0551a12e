/*
 * Shows a text message and closes it through the menu provider once autoCloseTime seconds have
 * passed since it was enabled. It closes only if its IMenu component reports a state above 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMsgObjectBox : MonoBehaviour 
{
    public Text objText;

    public float autoCloseTime;
    
    private float startTime;
    private bool isClose;

    private bool isInit;

	// Use this for initialization
    void OnEnable()
    {
        isInit = true;
        startTime = Time.time;
        isClose = false;
    }

    void OnDisable()
    {
        isInit = false;
    }

    public void InitMsg(string msg)
    {
        objText.text = msg;
    }

    public void InitLocalMsg(string objMsg)
    {
        objText.text = Localization.Get(objMsg);
    }
	
	void Update () 
    {

        if (!isInit || isClose)
        {
            return;
        }

        if (Time.time > startTime + autoCloseTime)
        {
            // The flag is set before the state check, so a close is tried once per enable, and
            // never again if the menu was still opening.
            isClose = true;

            if (GetComponent<IMenu>().GetMenuState() > 1)
            {
                MenuProvider.Instance.CloseMenu(transform);
            }


        }

	}
}
