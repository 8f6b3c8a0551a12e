/*
 * Spins one or more model anchors in a hangar view and lets the user drag them around once a tween
 * has placed them. A shared static state number drives Update. In state 0 every anchor turns about
 * its local Y axis at spinSpeed degrees per second, and in state 4 pointer drag deltas become
 * smoothed rotation. The Orbit and Return methods kill running tweens, tween all anchors to a
 * fixed local angle over 0.3 seconds and set the state when that tween ends, so the pointer
 * handlers only react after the tween has finished.
 */
using DG.Tweening;
using UnityEngine;

public class HangarRot : MonoBehaviour
{
	/// <summary>
	/// Static, so every HangarRot instance reads and writes the same mode, and a tween finishing on
	/// any anchor sets it for all of them.
	/// </summary>
	public static int _stateNum = 0;	// 0 : rotation 1 : orbit AOE 2 : orbit Thruster 3 : orbit back to original 4 : user defined
	
	Transform rotAnchor;								// Will be rotate
	Vector2 oldPos;
	public float spinSpeed = 10f;
	public float orbitSpeed = 0.01f;
	float spinObjectSpeed;								// rotation speed by mouse
	float spinSpeedLerp;								// rotation speed by Lerp 
	
	float spinObjectYSpeed;								// rotation speed by mouse
	float spinSpeedYLerp;								// rotation speed by Lerp 
	
	Vector2 touchPos;
	bool _isTouch = false;
	
	public Transform[] rotAnchorArray;
	
	void OnEnable()
	{
		// Killing tweens before zeroing the angles stops a pending OnComplete from changing the
		// state after this reset.
		for(int i=0;i<rotAnchorArray.Length;i++)
		{
			DOTween.Kill(rotAnchorArray[i]);
			rotAnchorArray[i].localEulerAngles = Vector3.zero;
		}
	}
	
	Vector2 GetTouchPosition() {
		if (Application.isEditor) {
			return Input.mousePosition;
		}
		else {
			if (Input.touchCount > 0) {
				return Input.touches[0].position;
			}
			else return Vector2.zero;
		}
	}
	
	public void PointDown_DragArea() {
		if (_stateNum != 4) return;
		
		_isTouch = true;
		touchPos = GetTouchPosition();
		
		// Clearing both the raw and smoothed speeds drops leftover momentum, so a new drag starts
		// from rest.
		spinObjectSpeed = spinSpeedLerp = spinObjectYSpeed = spinSpeedYLerp = 0f;
	}
	
	public void PointUp_DragArea() {
		if (_stateNum != 4) return;
		
		_isTouch = false;
		// Only the raw speeds are zeroed, so the Lerp values in Update ease down toward zero and
		// the model coasts to a stop.
		spinObjectSpeed = spinObjectYSpeed = 0f;
	}
	
	void Update() {
		if (_stateNum == 0) {
			for(int i=0;i<rotAnchorArray.Length;i++)
			{
				rotAnchorArray[i].localEulerAngles = new Vector3(
					rotAnchorArray[i].localEulerAngles.x,
					rotAnchorArray[i].localEulerAngles.y + Time.deltaTime*spinSpeed, 
					rotAnchorArray[i].localEulerAngles.z);
			}
		}
		else if (_stateNum == 4) {
			if (_isTouch) {
				Vector2 tempPos = GetTouchPosition();
				
				// Speed is the pointer delta since last frame times spinSpeed: dragging 5 pixels
				// left with spinSpeed 10 gives 50. touchPos then moves to the new point, so the
				// next frame measures only fresh motion.
				spinObjectSpeed = (touchPos.x - tempPos.x) * spinSpeed;
				spinObjectYSpeed = (touchPos.y - tempPos.y) * spinSpeed;
				touchPos = tempPos;
			}
			
			// Each frame moves the smoothed speed a fraction smoothDeltaTime*10 of the way toward
			// the target, which at about 60 fps is roughly one sixth per frame.
			spinSpeedLerp = Mathf.Lerp(spinSpeedLerp, spinObjectSpeed, Time.smoothDeltaTime * 10f);
			spinSpeedYLerp = Mathf.Lerp(spinSpeedYLerp, spinObjectYSpeed, Time.smoothDeltaTime *10f);
			for(int i=0;i<rotAnchorArray.Length;i++)
			{			
				// Horizontal drag turns around Y and vertical drag around X, each scaled by
				// orbitSpeed. With the default 0.01, a smoothed speed of 50 rotates 0.5 degrees
				// per frame.
				rotAnchorArray[i].Rotate(new Vector3(-spinSpeedYLerp * orbitSpeed, spinSpeedLerp * orbitSpeed, 0f));
			}
		}
	}
	
	public void OrbitToWeaponPos() {
		_stateNum = 1;
		
		for(int i=0;i<rotAnchorArray.Length;i++)
		{
			DOTween.Kill(rotAnchorArray[i]);
			// The completion callback fires once per anchor, and each one sets state 4 so drag
			// control begins.
			rotAnchorArray[i].DOLocalRotate(new Vector3(6f, 420f, 30f), 0.3f).OnComplete(()=>{_stateNum = 4;});
		}
	}
	
	public void OrbitToThrusterPos() {
		_stateNum = 2;
		
		// Raw drag speeds are zeroed so that, once state 4 returns, the smoothed speed eases to
		// rest instead of resuming the last drag.
		spinObjectSpeed = spinObjectYSpeed = 0f;
		
		for(int i=0;i<rotAnchorArray.Length;i++)
		{
			DOTween.Kill(rotAnchorArray[i]);
			
			rotAnchorArray[i].DOLocalRotate(new Vector3(10f, 200f, 0f), 0.3f).OnComplete(()=>{_stateNum = 4;});
		}
	}
	

	public void ReturnToNormal() {
		_stateNum = 3;
		
		spinObjectSpeed = spinObjectYSpeed = 0f;
		
		for(int i=0;i<rotAnchorArray.Length;i++)
		{
			DOTween.Kill(rotAnchorArray[i]);
		
			// Ending in state 0 hands control back to the constant spin in Update.
			rotAnchorArray[i].DOLocalRotate(new Vector3(0f, 0f, 0f), 0.3f).OnComplete(()=>{_stateNum = 0;});
		}
	}
}
