/*
 * Base for selectors showing one of several indexed choices: Select records the index and lets
 * subclasses apply it instantly or animated.
 */
using UnityEngine;
using DG.Tweening;

public class DCSelect : MonoBehaviour 
{
	
	public int firstSelect;
	public int selectLength = 0;
	/// <summary>
	/// While true, enabling the object changes nothing; false re-applies firstSelect without
	/// animation on every OnEnable.
	/// </summary>
	public bool dontInit = true;
	[HideInInspector]
	public int currentSelect;
	
	public virtual int GetSelectLength() {
		selectLength = 0;
		return selectLength;
	}

	void Awake()
	{
		GetSelectLength();
	}
	
	void OnEnable()
	{
		if(dontInit) return;
		
		Select(firstSelect);
	}
	
 
	public void Select(int num, bool isAnimation = false)
	{
		currentSelect = num;
		if(!isAnimation)
		{
			ActivateSelectImmediatley(num);
		} else {
			ActivateSelect(num);
		}
	}
	
	public virtual void ActivateSelect(int num)
	{
		
		
	}
	
	/// <summary>
	/// The default falls back to the animated path, so a subclass overriding only ActivateSelect
	/// serves both modes.
	/// </summary>
	public virtual void ActivateSelectImmediatley(int num)
	{
		ActivateSelect(num);
	}
	
}
