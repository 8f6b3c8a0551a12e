/*
 * Meters a boost resource. Holding the Boost input drains energy and sets the shared
 * GameData.isBoost flag, while releasing it recharges. Emptying the meter locks boost in a
 * cooldown, shown by a disabled button and a red sprite. The gauge transform's Y scale shows the
 * fill as a percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostGaugeUI : MonoBehaviour {

    public static BoostGaugeUI Instance;

    public Button boostButton;

    Transform boostGauge;

    public float chargeSpeed;
    public float consumeSpeed;
    public float fullBoostEnergy;
    float currentEnergy;

    bool coolTime = false;

    public SpriteRenderer m_SpriteRenderer;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Needs Start to have run first, since boostGauge is assigned there.
    /// </summary>
    public void FullBoostEnergy()
    {
        currentEnergy = fullBoostEnergy;
        coolTime = false;
        boostButton.interactable = true;
        m_SpriteRenderer.color = Color.yellow;
        boostGauge.localScale = new Vector3(100, currentEnergy * 100.0f / fullBoostEnergy, 100);
    }

	// Use this for initialization
	void Start () {
        boostGauge = GetComponent<Transform>();
        // Start sets fullBoostEnergy to 100, replacing any inspector value.
        fullBoostEnergy = 100;
        currentEnergy = fullBoostEnergy;
        boostGauge.localScale = new Vector3(100, 100, 100);
        boostButton.interactable = true;
        coolTime = false;
        m_SpriteRenderer.color = Color.yellow;
    }
	
	// Update is called once per frame
	void Update () {
        GameData.isBoost = !coolTime && InputManager.GetButton("Boost");

        if (GameData.isBoost)
        {
            currentEnergy -= consumeSpeed * Time.deltaTime;
            if (currentEnergy <= 0)
            {
                coolTime = true;
                boostButton.interactable = false;
                m_SpriteRenderer.color = Color.red;
            }
            // The Y scale is the percent full; for example, 25 of 100 gives 25.
            boostGauge.localScale = new Vector3(100, currentEnergy * 100.0f / fullBoostEnergy, 100);
        }
        else if(currentEnergy <= fullBoostEnergy)
        {
            currentEnergy += chargeSpeed * Time.deltaTime;
            // Cooldown ends at 50 energy, a fixed amount rather than a share of the full value.
            if(coolTime && currentEnergy > 50)
            {
                coolTime = false;
                boostButton.interactable = true;
                m_SpriteRenderer.color = Color.yellow;
            }
            currentEnergy = Mathf.Min(currentEnergy, fullBoostEnergy);
            boostGauge.localScale = new Vector3(100, currentEnergy * 100.0f / fullBoostEnergy, 100);
        }
	}
}
