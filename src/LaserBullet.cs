/*
 * Draws a timed beam from a cannon with a LineRenderer and damages ships along it. SetFireTarget
 * must run before Fire, since it caches the transform, a per-instance material copy and the impact
 * marker. Fire starts the timer and the first scan; Update then keeps the beam on the cannon,
 * rescans, animates width and texture, and returns the object to the pool when time runs out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LaserBullet : MonoBehaviour
{
	private void Update()
	{
		if (!this.laserBullet.enabled || this.mat == null || this.cannon == null)
		{
			this.StopFire();
		}
		else
		{
			this.myTf.position = this.cannon.position;
			this.myTf.rotation = this.cannon.rotation;
			// Only the origin follows the cannon; the direction stays as aimed at the target in
			// Fire.
			this.shootRay.origin = this.myTf.position;
			this.explosionPtc.position = this.CheckObjectPosition();
			this.laserBullet.SetPosition(0, this.myTf.position);
			this.laserBullet.SetPosition(1, this.explosionPtc.position);
			// t runs from 0 to 1 over retentionTime, and width is laserMultiWidth times both
			// curves at t; curves giving 0.5 and 1 make width 5 with the default 10.
			float num = Mathf.InverseLerp(this.startTime, this.endTime, Time.time);
			float num2 = this.laserMultiWidth * this.laserWidthMultiAnim.Evaluate(num) * this.laserWidthAnim.Evaluate(num);
			this.laserBullet.startWidth = num2;
			this.laserBullet.endWidth = num2;
			// Tiling grows with beam length, one repeat per 100 units, so a full 700-unit beam
			// repeats the texture 7 times; the offset scrolls with time at matSpeed.
			this.mat.SetTextureScale("_MainTex", new Vector2(this.matDist / 100f, 1f));
			this.mat.SetTextureOffset("_MainTex", new Vector2(this.matSpeed * Time.time % 1f, 0f));
			if (Time.time >= this.endTime)
			{
				this.StopFire();
			}
		}
	}

	private Vector3 CheckObjectPosition()
	{
		Vector3 zero = Vector3.zero;
		bool flag = false;
		string text = string.Empty;
		// Hits are taken in the order RaycastAll returns them; hits without SpaceShipDamage keep
		// text equal to ID and are skipped, as are own-ID and same-team ships.
		this.shootHits = Physics.RaycastAll(this.shootRay, this.searchDis, this.mask);
		for (int i = 0; i < this.shootHits.Length; i++)
		{
			text = this.ID;
			SpaceShipDamage hitDamage = this.shootHits[i].transform.GetComponent<SpaceShipDamage>();
			if (hitDamage != null)
			{
				text = hitDamage.ID;
			}
			if (text.Equals(this.ID))
			{
				continue;
			}
			if (hitDamage.teamType != DCTeamType.TTNone && hitDamage.teamType == this.teamType)
			{
				continue;
			}
			// hitShip is cleared only in Fire, so each ship UID takes damage once per firing even
			// though this scan repeats every frame.
			if (!this.hitShip.ContainsKey(hitDamage.UID))
			{
				this.hitShip.Add(hitDamage.UID, true);
				hitDamage.Damage(this.ID, this.UID, this.teamType, this.atk, this.isION ? DCDamageType.ion : DCDamageType.laser);
			}
			// Non-piercing beams stop at the first qualifying hit; shields and fortresses also
			// stop piercing beams, so no ship beyond them is damaged.
			if (!this.isPierce || hitDamage.shipType == SpaceShipDamage.ShipDamageType.shield || hitDamage.shipType == SpaceShipDamage.ShipDamageType.fortress)
			{
				zero = this.shootHits[i].point;
				this.matDist = this.shootHits[i].distance;
				flag = true;
				break;
			}
		}
		// For piercing beams the drawn end is always full range, even when a shield or fortress
		// ended the scan.
		if (!flag || this.isPierce)
		{
			zero = this.shootRay.origin + this.shootRay.direction * this.searchDis;
			this.matDist = this.searchDis;
		}
		return zero;
	}

	public void Fire()
	{
		this.startTime = Time.time;
		this.endTime = this.startTime + this.retentionTime;
		this.shootRay.origin = this.myTf.position;
		this.shootRay.direction = this.target.position - this.myTf.position;
		this.hitShip.Clear();
		this.shipDamage = null;
		this.laserBullet.enabled = true;
		this.explosionPtc.position = this.CheckObjectPosition();
		this.laserBullet.SetPosition(0, this.myTf.position);
		this.laserBullet.SetPosition(1, this.explosionPtc.position);
		this.laserBullet.startWidth = this.laserMultiWidth;
		this.laserBullet.endWidth = this.laserMultiWidth;
	}

	public void StopFire()
	{
		PoolManagerUtility.Despawn("bullet", base.transform, false);
	}

	public void SetFireTarget(Transform cannon, Transform target)
	{
		this.cannon = cannon;
		this.target = target;
		if (this.myTf == null)
		{
			this.myTf = base.GetComponent<Transform>();
		}
		if (this.mat == null)
		{
			// The material is copied once per instance so scale and offset changes do not alter
			// the shared asset; the copy is kept across pool reuse.
			this.laserBullet.sharedMaterial = UnityEngine.Object.Instantiate<Material>(this.laserBullet.sharedMaterial);
			this.mat = this.laserBullet.sharedMaterial;
		}
		if (this.explosionPtc == null)
		{
			GameObject gameObject = DCResourceProvider.InstancePrefab("laserDmg", base.gameObject);
			this.explosionPtc = gameObject.GetComponent<Transform>();
		}
		this.myTf.position = cannon.position;
		this.myTf.rotation = cannon.rotation;
	}

	public string ID;

	public string UID;

	public DCTeamType teamType;

	public int atk;

	public bool isPierce;

	public bool isION;

	public float retentionTime;

	private Transform cannon;

	private Transform target;

	private Transform myTf;

	public LayerMask mask = -1;

	private Ray shootRay;

	private RaycastHit[] shootHits;

	public LineRenderer laserBullet;

	private Material mat;

	private Transform explosionPtc;

	public AnimationCurve laserWidthMultiAnim;

	public AnimationCurve laserWidthAnim;

	private float startTime;

	private float endTime;

	private float matDist;

	private float searchDis = 700f;

	public float laserMultiWidth = 10f;

	private float matSpeed = -8f;

	private Dictionary<string, bool> hitShip = new Dictionary<string, bool>();

	private SpaceShipDamage shipDamage;
}
