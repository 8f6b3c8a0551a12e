/*
 * Shows a ship's health and shield as bars scaled along x, plus a row of status marks, all driven
 * by events from the SpaceShipDamage passed to AssignDamageable. Health and shield events rescale
 * the bars, and state events toggle the EMP, ion and repair marks. After each change the object is
 * shown only while the ship is damaged or under EMP or ion. AssignDamageable must run before any
 * update, because visibility reads the linked ship.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
	private void OnEnable()
	{
		// EMP and ion are cleared on re-enable; the repair flag keeps its last value, and its mark
		// is re-synced to that value.
		this._isEmpOn = (this._isIonOn = false);
		this.empMark.SetActive(this._isEmpOn);
		this.ionMark.SetActive(this._isIonOn);
		this.repairMark.SetActive(this._isRepireOn);
	}

	public void UpdateHealth(float normalizedHealth)
	{
		Vector3 one = Vector3.one;
		if (this.healthBar != null)
		{
			one.x = normalizedHealth;
			this.healthBar.transform.localScale = one;
		}
		// Visibility is recomputed from the ship's current values, not from the argument.
		this.SetVisible(this.IsActive());
	}

	private bool IsActive()
	{
		// Repair alone does not keep the bar shown; full health and shield with no EMP or ion
		// hides it.
		return this.m_Damageable.normalisedHealth < 1f || this.m_Damageable.normalisedShield < 1f || this._isEmpOn || this._isIonOn;
	}

	public void UpdateShield(float normalizedShield)
	{
		Vector3 one = Vector3.one;
		if (this.shieldBar != null)
		{
			one.x = normalizedShield;
			this.shieldBar.transform.localScale = one;
		}
		this.SetVisible(this.IsActive());
	}

	public void SetVisible(bool visible)
	{
		base.gameObject.SetActive(visible);
	}

	public void AssignDamageable(SpaceShipDamage damageable)
	{
		// Unsubscribes from the previous ship so a reused bar does not react to two ships.
		if (this.m_Damageable != null)
		{
			this.m_Damageable.healthChanged -= this.OnHealthChanged;
			this.m_Damageable.shieldChanged -= this.OnShieldChanged;
			this.m_Damageable.stateChanged -= this.OnStateChanged;
		}
		this.m_Damageable = damageable;
		this.m_Damageable.healthChanged += this.OnHealthChanged;
		this.m_Damageable.shieldChanged += this.OnShieldChanged;
		this.m_Damageable.stateChanged += this.OnStateChanged;
		this.shieldAnchor.SetActive(damageable.isShieldActived);
		// The bar starts hidden until a change makes IsActive true.
		this.SetVisible(false);
	}

	private void Update()
	{
		// Points the bar's forward axis back toward the camera captured in Start, so it reads
		// face-on from any angle.
		this.transform.forward = -this.m_CameraToFace.transform.forward;
	}

	private void Awake()
	{
	}

	private void Start()
	{
		this.m_CameraToFace = Camera.main.transform;
	}

	private void OnHealthChanged(HealthChangeInfo healthChangeInfo)
	{
		this.UpdateHealth(this.m_Damageable.normalisedHealth);
	}

	private void OnShieldChanged(ShieldChangeInfo shieldChangeInfo)
	{
		this.UpdateShield(this.m_Damageable.normalisedShield);
	}

	private void OnStateChanged(int state)
	{
		switch (state)
		{
		case 1:
			this.TurnEmpMark(true);
			break;
		case 2:
			this.TurnEmpMark(false);
			break;
		case 3:
			this.TurnIonMark(true);
			break;
		case 4:
			this.TurnIonMark(false);
			break;
		case 5:
			this.TurnRepairMark(true);
			break;
		case 6:
			this.TurnRepairMark(false);
			break;
		}
	}

	public void TurnEmpMark(bool isOn)
	{
		this._isEmpOn = isOn;
		this.empMark.SetActive(isOn);
		this.AlignMakr();
		this.SetVisible(this.IsActive());
	}

	public void TurnIonMark(bool isOn)
	{
		this._isIonOn = isOn;
		this.ionMark.SetActive(isOn);
		this.AlignMakr();
		this.SetVisible(this.IsActive());
	}

	public void TurnRepairMark(bool isOn)
	{
		this._isRepireOn = isOn;
		this.repairMark.SetActive(isOn);
		this.AlignMakr();
	}

	private void AlignMakr()
	{
		// Counts the active marks and centres them on x = 0 at 1.25 spacing, in EMP, ion, repair
		// order: three marks sit at -1.25, 0 and 1.25, and two sit at -0.625 and 0.625. Inactive
		// marks keep their old x.
		int num = ((!this._isEmpOn) ? 0 : 1) + ((!this._isIonOn) ? 0 : 1) + ((!this._isRepireOn) ? 0 : 1);
		if (num == 0)
		{
			return;
		}
		float num2 = 1.25f;
		float x = -((float)(num - 1) / 2f) * num2;
		if (this._isEmpOn)
		{
			this.empMark.transform.SetLocalX(x);
			x += num2;
		}
		if (this._isIonOn)
		{
			this.ionMark.transform.SetLocalX(x);
			x += num2;
		}
		if (this._isRepireOn)
		{
			this.repairMark.transform.SetLocalX(x);
			x += num2;
		}
	}

	public Transform healthBar;

	public GameObject shieldAnchor;

	public Transform shieldBar;

	public GameObject empMark;

	public GameObject ionMark;

	public GameObject repairMark;

	private bool _isEmpOn;

	private bool _isIonOn;

	private bool _isRepireOn;

	protected Transform m_CameraToFace;

	protected SpaceShipDamage m_Damageable;
}
