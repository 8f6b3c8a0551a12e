/*
 * Base gun-barrel component: a launcher passes identity, attack and flags through Init, then calls
 * Fire and StopFire, which subclasses override; retentionTime is only stored here for subclasses
 * to pass on.
 */
using UnityEngine;

public class Cannon : MonoBehaviour
{

	public string ID;
	public string UID;
	public int atk;
	public bool isPierce;
	public bool isION;

	public DCTeamType teamType;
	public Transform fireRespone;
	public float retentionTime;

	public void Init(string id, string uid, int atk, bool pierce, bool ion, DCTeamType teamType)
	{
		ID = id;
		UID = uid;
		this.atk = atk;
		this.isPierce = pierce;
		this.isION = ion;
		this.teamType = teamType;
	}

	public virtual void Fire(Transform target)
	{
	}
	public virtual void StopFire()
	{
	}
	public void SetRetentionTime(float time)
	{
		retentionTime = time;
	}
}
