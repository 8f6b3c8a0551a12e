using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Opening this scene before StartFlag.isStart is set sends the player back to build index 0.
/// </summary>
public class JumpTo0Scene : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
		if(!StartFlag.isStart)
		{
			SceneManager.LoadScene(0);
		}
	}

}
