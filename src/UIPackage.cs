/*
 * Shows the tip panel only while the tip is pressed, and hides it on every enable and disable so
 * it never starts visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPackage : MonoBehaviour
{
    public GameObject tipContentsObj;

    // 이벤트
    void OnEnable()
    {
        tipContentsObj.SetActive(false);
    }
    void OnDisable()
    {
        tipContentsObj.SetActive(false);
    }

    public void OnPressDownTip()
    {
        tipContentsObj.SetActive(true);
    }
    
    public void OnPressUpTip()
    {
        tipContentsObj.SetActive(false);
    }
}
