/*
 * Shows the control tip at most once. About six seconds after Start, it waits until the
 * MenuMinimap object is inactive, allowing one more second after each time the object closes. It
 * then opens tip-control if the control flag is still 0 and sets the flag to 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ControlTipPopControl : MonoBehaviour {

    float startTime;
    float waitTime = 6f;

	// Use this for initialization
	void Start () {
        startTime = Time.time;
        StartCoroutine(WaitForPopTip());
    }

    private void OnDisable()
    {
        // Start runs only once, so a wait stopped here does not resume when the component is
        // enabled again.
        StopAllCoroutines();
    }

    IEnumerator WaitForPopTip()
    {

        while (Time.time < startTime + waitTime)
        {
            yield return null;
        }
        // Throws KeyNotFoundException if no menu is registered under this key.
        GameObject minimap = MenuProvider.menuDict["MenuMinimap"].gameObject;
        while (true)
        {
            if (!minimap.activeSelf)
                break;

            while (minimap.activeSelf)
                yield return null;

            startTime = Time.time;
            waitTime = 1f;
            while (Time.time < startTime + waitTime)
            {
                yield return null;
            }
        }

        if(FlagData.GetFlag("control") == 0)
        {
            MenuProvider.Instance.OpenTip("tip-control");
            FlagData.SetFlag("control", 1);
        }
        

    }
}
