/*
 * On click opens url, or url_ios instead when running on iPhone and url_ios is not empty.
 */
using UnityEngine;

public class DCButtonToOpenURL : DCButtonToAction {
	
	public string url;
	public string url_ios;
	
	public override void ButtonAct()
	{
		string selectUrl = string.Empty;
		selectUrl = url;
		if (Application.platform == RuntimePlatform.IPhonePlayer && !string.IsNullOrEmpty(url_ios))
			selectUrl = url_ios;
		
		Application.OpenURL(selectUrl);
		
	}
	
}
