/*
 * On click passes soundName to DCUtility.soundPopAtOrigin through the inherited button wiring.
 */
using UnityEngine;

public class DCButtonToSoundPop : DCButtonToAction {

	public string soundName;
	
	public override void ButtonAct()
	{
		DCUtility.soundPopAtOrigin(soundName);
		
	}
	
}
