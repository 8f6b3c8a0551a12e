/*
 * Swaps a MeshFilter's mesh to match Localization.language. Awake records the starting mesh, and
 * each OnEnable picks the first lanMesh entry whose code matches. It falls back to the recorded
 * mesh for the default language, when no entry matches or when the matched mesh is null.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class DCMeshReplace : MonoBehaviour{
	[Serializable]
	public struct LangMeshPair{
		public string lanCode;
		public Mesh mesh;
	}

	public string defaultLanCode = "english";
	public LangMeshPair[] lanMesh;
	Mesh defaultMesh;

	MeshFilter lbl;

	void Awake()
	{
		lbl = gameObject.GetComponent<MeshFilter> ();
		if (lbl != null) {
			defaultMesh = lbl.mesh;
		}
	}

	// Use this for initialization
	void OnEnable ()
	{
		OnLocalize ();
	}

	void OnLocalize()
	{
		if (lbl == null) {
			return;
		}
		if (Localization.language == defaultLanCode) {
			gameObject.GetComponent<MeshFilter> ().mesh = defaultMesh;
		} else {
			Mesh mesh = null;
			for (int i = 0; i < lanMesh.Length; i++) {
				if (lanMesh [i].lanCode == Localization.language) {
					mesh = lanMesh [i].mesh;
					break;
				}
			}

			// A matched entry with a null mesh also restores the recorded mesh.
			gameObject.GetComponent<MeshFilter> ().mesh = mesh != null ? mesh : defaultMesh;
		}
	}
}
