/*
 * Destroys its GameObject time seconds after Start runs.
 */
using UnityEngine;

public class TimeDestroy : MonoBehaviour
{

	public float time;

	void Start()
	{
		Destroy(gameObject, time);
	}

	void Update()
	{

	}
}
