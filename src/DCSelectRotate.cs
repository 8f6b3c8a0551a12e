/*
 * Rotates a target to the Euler angles of one rotSelect transform, tweened over animTime with
 * easeType or set instantly.
 */
using UnityEngine;
using DG.Tweening;

public class DCSelectRotate : DCSelect 
{
	
	public GameObject target;
	public Transform[] rotSelect;
	
	public float animTime;
	
	public Ease easeType;
	public bool isLocal = true;
	


	public override int GetSelectLength() {
		return rotSelect.Length;
	}
	
	/// <summary>
	/// No range check: num must be a valid rotSelect index or the array access throws. Running
	/// tweens are killed first so only the latest rotation plays.
	/// </summary>
	public override void ActivateSelect(int num)
	{
		DOTween.Kill(target.transform);
		if(isLocal) {
			target.transform.DOLocalRotate(rotSelect[num].localEulerAngles, animTime).SetEase(easeType);
		} else {
			target.transform.DORotate(rotSelect[num].eulerAngles, animTime).SetEase(easeType);
		}
	}
	
	public override void ActivateSelectImmediatley(int num) {
		DOTween.Kill(target.transform);
		if(isLocal) {
			target.transform.localEulerAngles = (rotSelect[num].localEulerAngles);
		} else {
			target.transform.eulerAngles = (rotSelect[num].eulerAngles);
		}
	}
	
	
}
