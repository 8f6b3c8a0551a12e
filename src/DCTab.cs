/*
 * Base for tab bars: TabSelect activates one index and deactivates all others through virtual
 * hooks, while subclasses supply the tab count and the visual change.
 */
using UnityEngine;


public class DCTab : MonoBehaviour 
{
	public int firstTabs;
	/// <summary>
	/// InitWithAwake selects firstTabs once, after the count is computed; InitWithOnEnable does so
	/// on every enable; DontInit leaves selection to callers.
	/// </summary>
	public enum StartType {DontInit, InitWithOnEnable, InitWithAwake};
	public StartType startType;
	protected int currentTabs;

	public int tabLength;


	
	public virtual int GetTabLength() {
		tabLength = 0;
		return tabLength;
	}
	
	void Awake()
	{
		GetTabLength();
		
		
		if(startType == StartType.InitWithAwake)
		{
			TabSelect(firstTabs);	
		}
	}
	
	void OnEnable()
	{
		if(startType == StartType.InitWithOnEnable)
		{
			TabSelect(firstTabs);
		}
	}
	
	public void TabAllActive()
	{
		// -2 marks that every tab is active instead of one selected; GetCurrentTabObject treats
		// negative values as no selection.
		currentTabs = -2;
		for(int i = 0 ; i < tabLength ; ++i)
		{
			ActivateEntity(i);
		}
	}
	
	public virtual GameObject GetCurrentTabObject() {
		if(currentTabs<0) return null;
		
		return null;
	}
	
	public int GetCurrentTab() {
		return currentTabs;
	}

	
	/// <summary>
	/// The index is stored even when out of range; OutOfRange then runs and the loop deactivates
	/// every tab. With 3 tabs, num 1 deactivates 0 and 2 and activates 1, while num 5 deactivates
	/// all three.
	/// </summary>
	public void TabSelect(int num)
	{
		currentTabs = num;
		
		if(num < 0 || num >= tabLength)
		{
			
			OutOfRange();
			
		}
		
		for(int i = 0 ; i < tabLength ; ++i)
		{
			if(i == num)
			{
				
				ActivateEntity(i);
				
			} else {
				
				DeactivateEntity(i);
				
			}
		}
	}
	
	public virtual void OutOfRange()
	{
		
	}
	
	public virtual void ActivateEntity(int num)
	{
		
	}
	
	public virtual void DeactivateEntity(int num)
	{
		
	}
	
	
	
}
