using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// Joins the translations of several keys into one label.
/// </summary>
public class DCLocalizeLink : MonoBehaviour {

	public string[] key;
	[TextArea]
	public string linkString;
	public bool toUpper;
	bool mStarted = false;

	/// <summary>
	/// Localize the widget on enable, but only if it has been started already.
	/// </summary>

	void OnEnable () { if (mStarted) OnLocalize(); }

	/// <summary>
	/// Localize the widget on start.
	/// </summary>

	void Start ()
	{
		mStarted = true;
		OnLocalize();
	}

	void OnLocalize ()
	{
		// A null or empty key array leaves the labels as they are.
		if (key != null && key.Length > 0)
		{
			string tStr = string.Empty;
			// linkString goes between items, never after the last. Keys "a","b" with " / " give
			// Get("a") + " / " + Get("b").
			for(int i = 0; i < key.Length; ++i){
				tStr += Localization.Get(key[i]);
				if (i < key.Length - 1)
				{
					tStr += linkString;
				}
			}
			UnityEngine.UI.Text label = gameObject.GetComponent<UnityEngine.UI.Text>();
			TextMesh TextMeshLabel = gameObject.GetComponent<TextMesh>();

			if (label != null) 
			{ 
				label.text = toUpper ? tStr.ToUpper() : tStr;
			}
			if (TextMeshLabel != null) 
			{ 
				TextMeshLabel.text = toUpper ? tStr.ToUpper() : tStr; 
			}				

		}
	}
}
