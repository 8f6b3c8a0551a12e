using System;
using UnityEngine;

/// <summary>
/// 아래 함수들은 모두 Monobehaviour 를 상속받는 클래스중 Start안에서 사용되거나 호출 시기2가 Start 이후로 사용되는 경우에만 사용해주세요.
/// Monobehaviour 를 상속받지 않은 클래스에서 사용시킬 경우 동기화가 되지 않습니다.
/// </summary>
[ExecuteInEditMode]
public class RandomSerial : MonoBehaviour
{
	/// <summary>
	/// Shared by all users and reseeded with the same seed on every enable, so the sequence
	/// restarts each time.
	/// </summary>
	public static System.Random rand;
	public int seed;
	
	void Awake()
	{
	}
	
	public void OnEnable()
	{
		rand = new System.Random(seed);
		// This draw also advances the shared sequence, shifting every value that follows.
		Debug.Log ("gg "+rand.Next(0,100));
	}
	
	
	
}
