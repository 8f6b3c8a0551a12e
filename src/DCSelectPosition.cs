/*
 * Moves a target object to one of the posSelect transforms, in local or world coordinates, by
 * tween or instantly, and hides the target for an index outside the array.
 */
using UnityEngine;
using DG.Tweening;

public class DCSelectPosition : DCSelect 
{
	
	public GameObject target;
	public Transform[] posSelect;
	
	public float animTime;
	
	public Ease easeType;
	public bool isLocal = true;
	


	/// <summary>
	/// Returns the count without storing it, so selectLength keeps the 0 set by the base.
	/// </summary>
	public override int GetSelectLength() {
		return posSelect.Length;
	}
	
	public override void ActivateSelect(int num)
	{
				
		if(num < 0 || num >= posSelect.Length) {
			target.SetActive(false);
			return;
		}
		
		// A hidden target is shown and snapped into place rather than tweened, so it does not
		// glide in from a stale position; a visible one has running tweens killed and then moves
		// over animTime.
		if(!target.activeSelf) {
			
			target.SetActive(true);
			
			if(isLocal) {
				target.transform.localPosition = posSelect[num].localPosition;
			} else {
				target.transform.position = posSelect[num].position;
			}
			
			
		} else {
		
			DOTween.Kill(target.transform);
			if(isLocal) {
				target.transform.DOLocalMove(posSelect[num].localPosition, animTime).SetEase(easeType);
			} else {
				target.transform.DOMove(posSelect[num].position, animTime).SetEase(easeType);
			}
			
		}

	}
	
	public override void ActivateSelectImmediatley(int num) {
		
		if(num < 0 || num >= posSelect.Length) {
			target.SetActive(false);
			return;
		}
		
		target.SetActive(true);
		
		// Killing tweens first stops a running move from overwriting the position set just below.
		DOTween.Kill(target.transform);
		if(isLocal) {
			target.transform.localPosition = posSelect[num].localPosition;
		} else {
			target.transform.position = posSelect[num].position;
		}
	}
	
	
}
