using UnityEngine;

/// <summary>
/// Campaign tutorial tip that points at the planet to start. isActived is true while the tip is
/// shown, and the tip closes itself once a planet is selected.
/// </summary>
public class UITipCampaign : MonoBehaviour
{
	public static UITipCampaign Instance;
	public static bool isActived = false;

	void OnEnable()
	{
		Instance = this;
		isActived = true;
	}

	void OnDisable()
	{
		isActived = false;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	/// <summary>
	/// Called by the planet select when the player picks a planet: the tip has done its job.
	/// </summary>
	public void ButtonAct_SelectPlanet()
	{
		isActived = false;
		MenuProvider.Instance.DestroyMenu(transform);
	}
}
