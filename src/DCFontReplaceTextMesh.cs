/*
 * Applies the same per-language font, line spacing and size selection to a TextMesh, and also
 * swaps the MeshRenderer's shared material. Awake records the starting font, material, size and
 * line spacing. OnEnable then either restores them for the default language or picks values from
 * this component's opt entry before AppData's entry. The AppData lookup runs before the language
 * check, and no best-fit handling exists here.
 */
using UnityEngine;
using UnityEngine.UI;


public class DCFontReplaceTextMesh : MonoBehaviour{

	public string defaultLanCode = "english";
	public LocalData[] opt;
	Font defaultFont;
	/// <summary>
	/// Restored through sharedMaterial, so the renderer points back at the recorded material asset
	/// rather than at a new instance.
	/// </summary>
	Material defaultMat;
	float defaultSize;
	float defaultLineSpace;

	TextMesh lbl;

	void Awake()
	{
		lbl = gameObject.GetComponent<TextMesh> ();
		if (lbl != null) {
			defaultFont = lbl.font;
		}
		defaultMat = GetComponent<MeshRenderer> ().sharedMaterial;
		defaultSize = lbl.fontSize;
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
		//get from appdata.
		AppData appData = AppData.Instance;
		if (appData == null)
		{
			appData = FindObjectOfType<AppData>();
		}
		if (Localization.language == defaultLanCode) {
			// If the TextMesh had no font at Awake, restoring is skipped, and the material and
			// size stay as they are.
			if (defaultFont != null) {
				lbl.font = defaultFont;
				GetComponent<MeshRenderer> ().sharedMaterial = defaultMat;
				lbl.lineSpacing = defaultLineSpace;
				lbl.fontSize = Mathf.FloorToInt (defaultSize);
			}
		} else if (appData != null)
		{
			LocalData local = appData.GetLocalData (Localization.language);
			LocalData localOpt = null;
			if (opt != null && opt.Length > 0)
			{
				localOpt = GetOpt(Localization.language);
			}
			// The material comes only from the AppData entry's fontMat; when only an opt entry
			// exists, the recorded material is reapplied.
			if (local != null || localOpt != null) {
				(lbl.GetComponent<MeshRenderer> ()).sharedMaterial = local != null ? local.fontMat : defaultMat;
				lbl.lineSpacing = (localOpt != null && localOpt.defaultLineSpacing > 0) ? localOpt.defaultLineSpacing : 
					(local != null && local.defaultLineSpacing > 0 ? local.defaultLineSpacing : defaultLineSpace);
				lbl.font = (localOpt != null && localOpt.font != null) ? localOpt.font : (local != null ? local.font : defaultFont);
				// Example: recorded size 30 with scale 1.5 gives 45; a scale of 0 or below leaves
				// the size at 30.
				lbl.fontSize = Mathf.FloorToInt (defaultSize * 
					((localOpt != null && localOpt.defaultFontScale > 0) ? localOpt.defaultFontScale : 
						(local != null && local.defaultFontScale > 0 ? local.defaultFontScale : 1)));
			}
		}
	}
}
