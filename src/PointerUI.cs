/*
 * Drives a pointer sprite whose look comes from an inspector-set table indexed by point type, with
 * optional lock-on and check sprites. SetPointType applies a table entry only when the type
 * changes. Once linked to a SpaceShipDamage, Update recolours the main sprite from health every
 * frame, overriding the entry's colour and any alpha set by SetAlpha.
 */
using System;
using UnityEngine;

public class PointerUI : MonoBehaviour
{
	private void Awake()
	{
		this.tf = base.transform;
	}

	public void SetAlpha(float alpha)
	{
		this.spr.color = new Color(this.spr.color.r, this.spr.color.g, this.spr.color.b, alpha);
		this.lockOnSpr.color = new Color(this.lockOnSpr.color.r, this.lockOnSpr.color.g, this.lockOnSpr.color.b, alpha);
		this.checkOption.color = new Color(this.checkOption.color.r, this.checkOption.color.g, this.checkOption.color.b, alpha);
	}

	private void UpdatePoint(int type)
	{
		PointerUI.PointProp pointProp = this.pointProp[type];
		this.spr.sprite = pointProp.spr;
		this.spr.transform.localScale = pointProp.scale;
		this.spr.color = pointProp.color;
		this.checkOption.gameObject.SetActive(pointProp.checkOption);
		// The lock-on sprite is shown only when the entry has one.
		this.lockOnSpr.gameObject.SetActive(pointProp.lockOnSpr != null);
		this.lockOnSpr.sprite = pointProp.lockOnSpr;
		this.lockOnSpr.transform.localScale = pointProp.lockScale;
	}

	private void Start()
	{
		// Entry 0 is applied at start, so a SetPointType call made before Start is replaced by it.
		this.UpdatePoint(0);
		this.type = 0;
	}

	public void SetPointType(int num)
	{
		if (num != this.type)
		{
			this.type = num;
			this.UpdatePoint(num);
		}
	}

	public void SetActive(bool b)
	{
		if (base.gameObject.activeSelf != b)
		{
			base.gameObject.SetActive(b);
		}
	}

	public void LinkToSpaceShipDamage(SpaceShipDamage ssd)
	{
		this._ssd = ssd;
	}

	private void Update()
	{
		if (this.staticScale)
		{
			// Inverts the grandparent's x scale so the pointer keeps a constant size: a
			// grandparent at 2 gives a local scale of 0.5.
			this.tf.localScale = Vector3.one * (1f / this.tf.parent.parent.localScale.x);
		}
		if (this._ssd != null)
		{
			// Blends from emptyColor at zero health to fullcolor at full health; below 30% health
			// the alpha follows blinkCurve over time, so the sprite blinks.
			this.spr.color = Color.Lerp(this.emptyColor, this.fullcolor, this._ssd.normalisedHealth);
			if (this._ssd.normalisedHealth < 0.3f)
			{
				this.spr.color = new Color(this.spr.color.r, this.spr.color.g, this.spr.color.b, this.blinkCurve.Evaluate(Time.time));
			}
		}
	}

	public bool staticScale;

	public PointerUI.PointProp[] pointProp;

	public SpriteRenderer spr;

	public SpriteRenderer lockOnSpr;

	public SpriteRenderer checkOption;

	public Color fullcolor;

	public Color emptyColor;

	public AnimationCurve blinkCurve;

	private int type;

	public Transform tf;

	private SpaceShipDamage _ssd;

	/// <summary>
	/// Point types as TrackingPointForMap.GetPointType returns them: FortressPlus is a defense fortress (2).
	/// </summary>
	public static class PointerType { public const int FortressPlus = 2; }

    [Serializable]
	public struct PointProp
	{
		public string id;

		public Sprite spr;

		public Vector3 scale;

		public Color color;

		public bool checkOption;

		public Sprite lockOnSpr;

		public Vector3 lockScale;
	}
}
