/*
 * Hides a target object when this component is enabled. Once a real-time delay has passed, it
 * shows the object again with a short pop-in scale animation.
 */
using UnityEngine;
using DG.Tweening;

public class DelayOpen : MonoBehaviour {

    public GameObject anchor;
    public float delayTime = 0.2f;
    float startTime;
    bool isActived;

	void OnEnable () {
        anchor.SetActive (false);
        isActived = false;
        startTime = Time.realtimeSinceStartup;
        DOTween.Kill (anchor, false);
    }

    void Update () {
	    // Uses unscaled real time, so the reveal still happens when Time.timeScale is zero.
	    // isActived limits the reveal to once per enable.
	    if (Time.realtimeSinceStartup >= startTime + delayTime && !isActived) {
            isActived = true;
            anchor.SetActive (true);
            anchor.transform.localScale = Vector3.one/2;
            // The object starts at half scale and grows to full over 0.2s. SetUpdate(true) runs
            // the tween on unscaled time.
            anchor.transform.DOScale(1, 0.2f).SetUpdate(true);
        }
    }
}
