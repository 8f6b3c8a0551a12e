/*
 * Keeps its GameObject across scene loads through DontDestroyOnLoad, but destroys it when
 * killInNotStartScene is set outside StartFlag.isStart, or when removeThisIfSameTagExist finds
 * another object with its tag.
 */
using UnityEngine;

public class DCPersist : MonoBehaviour
{
	public bool killInNotStartScene = false;
	public bool removeThisIfSameTagExist = false;

	void Awake()
	{
		if (!StartFlag.isStart && killInNotStartScene)
		{
			GameObject.Destroy(gameObject);
			return;
		}

		if(removeThisIfSameTagExist)
		{
			GameObject[] objs = GameObject.FindGameObjectsWithTag(this.tag);
			if (objs != null && objs.Length > 1)
				GameObject.Destroy(gameObject);
		}

		DontDestroyOnLoad(gameObject);
	}
}
