/*
 * Sets this object's TextMesh text once, at Start, to the fixed form of text; later edits to the
 * field are not reapplied.
 */
using ArabicSupport;
using UnityEngine;

public class Fix3dTextCS : MonoBehaviour
{
	public string text;

	public bool tashkeel = true;

	public bool hinduNumbers = true;

	private void Start()
	{
		base.gameObject.GetComponent<TextMesh>().text = ArabicFixer.Fix(this.text, this.tashkeel, this.hinduNumbers);
	}

	private void Update()
	{
	}
}
