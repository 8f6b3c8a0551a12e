using System.Collections;
using UnityEngine;

/// <summary>
/// Hacking progress in the "MenuHacking" menu: a gauge and a percent text for a progress of 0..1.
/// </summary>
public class UIHackingProgress : MonoBehaviour
{
	public Transform gaugeTrans;
	public TextMesh progressText;
	/// <summary>
	/// Seconds the finished gauge stays on screen before the menu closes.
	/// </summary>
	public float closeDelay = 1f;

	public void UpdateUI(float progress)
	{
		progress = Mathf.Clamp01(progress);

		if (gaugeTrans != null)
		{
			Vector3 scale = gaugeTrans.localScale;
			gaugeTrans.localScale = new Vector3(progress, scale.y, scale.z);
		}
		if (progressText != null)
			progressText.text = string.Format("{0}%", Mathf.FloorToInt(progress * 100f));
	}

	/// <summary>
	/// Closes the menu after closeDelay seconds, unless it is closed or hidden before then.
	/// </summary>
	public void CloseMenuDelay()
	{
		StopAllCoroutines();
		StartCoroutine(CloseDelay());
	}

	IEnumerator CloseDelay()
	{
		yield return new WaitForSeconds(closeDelay);
		MenuProvider.Instance.CloseMenu(transform);
	}
}
