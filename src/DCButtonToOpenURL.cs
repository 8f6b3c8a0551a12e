using UnityEngine;

public class DCButtonToOpenURL : DCButtonToAction {
	
	public string url;
	public string url_ios;
	
	public override void ButtonAct()
	{
		string selectUrl = string.Empty;
		selectUrl = url;
		
		Application.OpenURL(selectUrl);
		
	}
	
}
