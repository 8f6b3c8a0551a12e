/*
 * Shows the health bar, shield bar and name of the ship that is locked on. `AssignDamage` binds
 * one `SpaceShipDamage`: it places the health bar according to whether the shield is active, and
 * moves its event handlers off the previous target onto the new one. After that, only the newest
 * target's health and shield changes rescale the bars, by reading that target's normalized values.
 */
using UnityEngine;

public class LockOnStateUI : MonoBehaviour {

	/// <summary>
	/// Index 0 is used when the shield is active and index 1 when it is not, so at least two
	/// entries are needed.
	/// </summary>
	public Vector3[] healthBarPos;
	public GameObject healthAnchor;
	public GameObject shieldanchor;

	protected SpaceShipDamage m_Damageable;

	public Transform gaugeBar;

	public Transform shieldBar;

	public TextMesh nameText;

	void Start () {

	}
	
	void Update () {

	}

	public void AssignDamage(SpaceShipDamage damageable)
	{
		if(damageable.isShieldActived)
		{
			healthAnchor.transform.localPosition = healthBarPos[0];
			shieldanchor.SetActive(true);
		}
		else
		{
			healthAnchor.transform.localPosition = healthBarPos[1];
			shieldanchor.SetActive(false);
		}

		// Unsubscribes from the old target so its events stop driving these bars.
		if (m_Damageable != null)
		{
			m_Damageable.healthChanged -= OnHealthChanged;
			m_Damageable.shieldChanged -= OnShieldChanged;
		}
		
		m_Damageable = damageable;
			
		m_Damageable.healthChanged += OnHealthChanged;
		m_Damageable.shieldChanged += OnShieldChanged;
		nameText.text = (!m_Damageable.isLocalizedName) ? m_Damageable.shipName.ToUpper() : Localization.Get(m_Damageable.shipName).ToUpper();
			
		// Only health is refreshed here; the shield bar waits for the next `shieldChanged` event.
		UpdateHealth(m_Damageable.normalisedHealth);
	}

	void OnHealthChanged(HealthChangeInfo healthChangeInfo)
	{
		UpdateHealth(m_Damageable.normalisedHealth);
	}
	
	void OnShieldChanged(ShieldChangeInfo shieldChangeInfo)
	{
		UpdateShield(m_Damageable.normalisedShield);
	}

	public void UpdateHealth(float normalizedHealth)
	{
		// X becomes 100 times the normalized value while Y and Z stay at 100, so a health of 0.5
		// gives an X scale of 50.
		gaugeBar.transform.localScale = new Vector3(100f * normalizedHealth, 100f, 100f);
	}

	public void UpdateShield(float normalizedShield)
	{
		shieldBar.transform.localScale = new Vector3(100f * normalizedShield, 100f, 100f);
	}
}
