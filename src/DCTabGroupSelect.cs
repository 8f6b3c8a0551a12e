/*
 * Forwards one index to several DCTab components so they switch together; it keeps no selection of
 * its own.
 */
using UnityEngine;

public class DCTabGroupSelect : MonoBehaviour {
	
	public enum StartType {DontInit, InitWithOnEnable, InitWithAwake};
	public StartType startType;
	public DCTab[] tabGroup;
	public int firstTabs;
	
	void Awake()
	{
		// Unity sets no Awake order across objects, so member tabs may not yet have run
		// GetTabLength when this fires.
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
	
	public void TabSelect(int num)
	{
		for(int i = 0 ; i < tabGroup.Length ; ++i)
		{
			tabGroup[i].TabSelect(num);
		}
	}
}
