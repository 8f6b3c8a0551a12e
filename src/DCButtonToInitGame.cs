/*
 * Subclass of DCButtonToAction whose ButtonAct override holds no statements, so a click runs
 * nothing.
 */
using UnityEngine;

public class DCButtonToInitGame : DCButtonToAction {
	
	public override void ButtonAct () {
		
	}
	
}
