/*
 * A slot that starts a timed ad boost. Init must run before UpdateUI, because UpdateUI reads the
 * timer record that Init looks up for boostId. UpdateUI picks one of three looks: a running timer,
 * a disabled look when boostIsActive is true, or an available button. ButtonAct_StartBoost spends
 * the ad-view count to start a 12-hour timer, refreshes the dialog, saves, and fires
 * OnAdBoostStart.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdBoostSlot : MonoBehaviour
{
	#region fields

	public UIAdBoostDlg adboostBlg;

	public string boostId;

	public string nameId;

	public TextMesh nameText;

	public DCTab stateTab;

	public SpriteRenderer bgSpr;

	public Color[] bgColor;

	public UITimeGauge timeGauge;

	public Button activeBtn;

	[HideInInspector]
	public BuildRecordData _timer;

	private bool _isBoostIsActive;

	#endregion

	public void Init()
	{
		// UpdateUI treats a null record here as no timer running for this boost.
		_timer = TimerBuildRecord.GetTimerRecord(boostId);
	}

	public void UpdateUI(bool boostIsActive)
	{
		// The 12 shown here is a fixed value and matches the 12 * 60 * 60 seconds passed to
		// AddTimer.
		nameText.text = string.Format("{0} ({1}h)", Localization.Get(nameId), 12f);

		_isBoostIsActive = boostIsActive;

		if (_timer != null)
		{
			stateTab.TabSelect(1);
			stateTab.TabSelect(1);
			timeGauge.gameObject.SetActive(true);
			activeBtn.gameObject.SetActive(false);
			
			nameText.color = new Color(1, 1, 1, 1);

			timeGauge.InitWithBuildRecord(_timer);
		}
		else
		{
			stateTab.TabSelect(0);

			if (boostIsActive)
			{
				timeGauge.gameObject.SetActive(false);
				activeBtn.gameObject.SetActive(false);
				
				bgSpr.color = bgColor[1];
				nameText.color = new Color(1, 1, 1, 0.3f);
			}
			else
			{
				timeGauge.gameObject.SetActive(false);
				activeBtn.gameObject.SetActive(true);
				
				bgSpr.color = bgColor[0];
				nameText.color = new Color(1, 1, 1, 1);

				// The start button is clickable only once at least five ad views have been
				// counted.
				activeBtn.interactable = DataClass.Instance.userData.adRewardsViewCount.Val >= 5;
			}
		}
	}

	public void ButtonAct_StartBoost()
	{
		// _isBoostIsActive is the flag cached by the last UpdateUI call, so this guard depends on
		// UpdateUI having run.
		if (_isBoostIsActive) return;

		if (DataClass.Instance.userData.adRewardsViewCount.Val < 5) return;
		
		DCUtility.soundPopAtOrigin("complete");

		// The view count is reset before the timer starts, so the next boost needs five new views.
		// The duration is 12 * 60 * 60 = 43200 seconds.
		DataClass.Instance.userData.adRewardsViewCount.Val = 0;

		TimerBuildRecord.AddTimer(boostId,
		                          12 * 60 * 60,
		                          "AdBoostEnd",
		                          null);

		adboostBlg.UpdateUI();

		DataClass.Instance.SaveUserData();

		// The effect is created under the "UIAnchor" parent and placed on this slot's position and
		// rotation at unit scale.
		Transform boostEffectObj = DCResourceProvider.InstancePrefab("adBoostSelect",
		                                    				 "UIAnchor").transform;

		boostEffectObj.position = transform.position;
		boostEffectObj.rotation = transform.rotation;
		boostEffectObj.localScale = Vector3.one;

		DataClass.Instance.OnAdBoostStart.doAction();
	}
}
