/*
 * Routes clicks of the Button on this GameObject to the virtual ButtonAct, which subclasses
 * override; without a Button nothing is subscribed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DCButtonToAction : MonoBehaviour 
{
 
	private Button btn;
	
	void Awake ()
	{
		btn = gameObject.GetComponent<Button>();
		
		if(btn != null)
		{
			btn.onClick.AddListener(() => { 
				ButtonAct();	
			});
		}
	}
	
 
	public virtual void ButtonAct()
	{
			
	}
}
