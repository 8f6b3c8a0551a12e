/*
 * Activates every object in link when this component is enabled, and deactivates them all when it
 * is disabled.
 */
using UnityEngine;

public class DCActiveLink : MonoBehaviour {
	public GameObject[] link;

	void OnEnable () {
		for (int i = 0; i < link.Length; ++i)
		{
			link[i].SetActive(true);
		}
	}

	void OnDisable()
	{
		for (int i = 0; i < link.Length; ++i)
		{
			link[i].SetActive(false);
		}
	}
}
