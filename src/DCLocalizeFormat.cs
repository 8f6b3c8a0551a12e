/*
 * Writes the localized string for key into a Text and/or TextMesh on the same object, optionally
 * inserted into formatString as argument {0} and upper-cased. Start sets mStarted and localizes.
 * OnEnable relocalizes only after Start has run. When key is empty, the label's current text is
 * taken as the key and stored, so later calls reuse it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DCLocalizeFormat : MonoBehaviour {

	public string key;
	public string formatString;
	public bool isUpper;
	public string value
	{
		set
		{
			// Null or empty values are ignored and leave the text unchanged.
			if (!string.IsNullOrEmpty(value))
			{
				UnityEngine.UI.Text label = gameObject.GetComponent<UnityEngine.UI.Text>();
				TextMesh TextMeshLabel = gameObject.GetComponent<TextMesh>();

				if (label != null) 
				{ 
					if (!string.IsNullOrEmpty(formatString)) {
						// Example: formatString "Lv {0}" with value "max" and isUpper set gives
						// "LV MAX", because upper-casing covers the formatted result.
						label.text = isUpper ? string.Format (formatString, value).ToUpper () : string.Format (formatString, value);
					} else {
						label.text = isUpper ? value.ToUpper () : value;
					}
				}
				if (TextMeshLabel != null) 
				{ 
					if (!string.IsNullOrEmpty(formatString)) {
						TextMeshLabel.text = isUpper ? string.Format(formatString,value).ToUpper() : string.Format(formatString,value); 
					} else {
						TextMeshLabel.text = isUpper ? value.ToUpper () : value;
					}
				}
			}
		}
	}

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
		if (string.IsNullOrEmpty(key))
		{
			UnityEngine.UI.Text label = gameObject.GetComponent<UnityEngine.UI.Text>();
			if (label != null) {
				// If both components exist, the TextMesh text is read second and becomes the key.
				key = label.text;
			}

			TextMesh TextMeshLabel = gameObject.GetComponent<TextMesh>();
			if (TextMeshLabel != null) {
				key = TextMeshLabel.text;
			}
		}
		if (!string.IsNullOrEmpty(key)) this.value = Localization.Get(key);
	}
}
