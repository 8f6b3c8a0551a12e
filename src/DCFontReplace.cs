/*
 * Swaps a UI Text's font, line spacing and size to match Localization.language. Awake records the
 * label's starting font, size and line spacing, and OnEnable reapplies settings each time the
 * object is enabled. For the default language the recorded values are restored. For any other
 * language, each setting comes first from this component's own opt entry for that language, then
 * from the LocalData that AppData returns, then from the recorded value.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class LocalData
{
	public string localCode;
	public Font font;
	public Material fontMat;
	/// <summary>
	/// Multiplies the recorded size; zero or negative values are skipped in favour of the next
	/// source.
	/// </summary>
	public float defaultFontScale;
	/// <summary>
	/// Applied only when above zero; otherwise the next source is used.
	/// </summary>
	public float defaultLineSpacing;
}

public class DCFontReplace : MonoBehaviour{

	public string defaultLanCode = "english";
	public LocalData[] opt;

	Font defaultFont;
	float defaultSize;
	float defaultLineSpace;

	Text lbl;

	void Awake()
	{
		lbl = gameObject.GetComponent<Text> ();
		if (lbl != null) {
			defaultFont = lbl.font;
		}
		// With best fit on, the rendered size is bounded by resizeTextMaxSize, so that is the size
		// to record and later scale.
		if (lbl.resizeTextForBestFit) {
			defaultSize = lbl.resizeTextMaxSize;
		} else {
			defaultSize = lbl.fontSize;
		}
		defaultLineSpace = lbl.lineSpacing;
	}

	// Use this for initialization
	void OnEnable ()
	{
		OnLocalize ();
	}

	LocalData GetOpt(string localCode)
	{
		if (opt == null)
		{
			return null;
		}
		for (int i = 0; i < opt.Length; i++)
		{
			// Linear search; with duplicate codes the first entry wins.
			if (opt[i].localCode == localCode)
			{
				return opt[i];
			}
		}

		return null;
	} 

	void OnLocalize()
	{
		if (lbl == null) {
			return;
		}
		if (Localization.language == defaultLanCode) {
			if (defaultFont != null) {
				lbl.font = defaultFont;
				lbl.lineSpacing = defaultLineSpace;
				if (lbl.resizeTextForBestFit) {
					lbl.resizeTextMaxSize = Mathf.FloorToInt (defaultSize);
				}
				lbl.fontSize = Mathf.FloorToInt (defaultSize);
			}
		} else {
			//get from appdata.
			AppData appData = AppData.Instance;
			// Falls back to a scene search when AppData.Instance is null.
			if (appData == null)
			{
				appData = FindObjectOfType<AppData>();
			}

			if (appData != null)
			{
				LocalData local = null;
                LocalData localOpt = null;
                if (opt != null && opt.Length > 0)
                {
                    localOpt = GetOpt(Localization.language);
                }

                local = appData.GetLocalData (Localization.language);
				// With no entry from either source, the label keeps its current settings, which
				// may belong to a previously applied language.
				if (local != null || localOpt != null) {
					// The opt font is used only if non-null; otherwise AppData's font is used,
					// even if null, and the recorded font is used only when AppData has no entry.
					lbl.font = (localOpt != null && localOpt.font != null) ? localOpt.font : (local != null ? local.font : defaultFont);
					lbl.lineSpacing = (localOpt != null && localOpt.defaultLineSpacing > 0) ? localOpt.defaultLineSpacing : 
						(local != null && local.defaultLineSpacing > 0 ? local.defaultLineSpacing : defaultLineSpace);
					if (lbl.resizeTextForBestFit) {
						// Example: recorded size 40, opt scale 0 and AppData scale 0.75 gives
						// FloorToInt(30) = 30. With no positive scale the factor is 1 and the size
						// stays 40.
						lbl.resizeTextMaxSize = Mathf.FloorToInt (defaultSize * 
							((localOpt != null && localOpt.defaultFontScale > 0) ? localOpt.defaultFontScale : 
								(local != null && local.defaultFontScale > 0 ? local.defaultFontScale : 1)));
					}
					lbl.fontSize = Mathf.FloorToInt (defaultSize *
						((localOpt != null && localOpt.defaultFontScale > 0) ? localOpt.defaultFontScale : 
							(local != null && local.defaultFontScale > 0 ? local.defaultFontScale : 1)));
				}
			}
		}
	}
}
