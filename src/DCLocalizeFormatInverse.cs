/*
 * Uses the localized string for key as a format pattern and fills its {0} with argString, writing
 * the result to a Text and/or TextMesh on the same object. The lifecycle matches the other
 * localizers: Start marks the component started and localizes, and OnEnable relocalizes only after
 * that. An empty key is replaced by the label's current text.
 */
using UnityEngine;
using UnityEngine.UI;

public class DCLocalizeFormatInverse : MonoBehaviour {

	public string key;
	public string argString;
	public string value
	{
		set
		{
			// Null or empty localized text leaves both labels unchanged.
			if (!string.IsNullOrEmpty(value))
			{
				UnityEngine.UI.Text label = gameObject.GetComponent<UnityEngine.UI.Text>();
				TextMesh TextMeshLabel = gameObject.GetComponent<TextMesh>();

				if (label != null) 
				{ 
					if (!string.IsNullOrEmpty(argString)) {
						// Example: localized "{0} coins" with argString "5" gives "5 coins"; a
						// pattern referencing {1} makes string.Format throw FormatException.
						label.text = string.Format (value, argString);
					} else {
						// Without argString the pattern is shown verbatim, braces included.
						label.text = value;
					}
				}
				if (TextMeshLabel != null) 
				{ 
					if (!string.IsNullOrEmpty(argString)) {
						TextMeshLabel.text = string.Format(value,argString); 
					} else {
						TextMeshLabel.text = value;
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
				key = label.text;
			}

			TextMesh TextMeshLabel = gameObject.GetComponent<TextMesh>();
			if (TextMeshLabel != null) {
				// When both components exist, the TextMesh text overrides the Text's as the key.
				key = TextMeshLabel.text;
			}
		}
		if (!string.IsNullOrEmpty(key)) this.value = Localization.Get(key);
	}
}
