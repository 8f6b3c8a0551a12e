using UnityEngine;

/// <summary>
/// The ad boost dialog: lists the boost slots and allows one running boost at a time. A boost
/// becomes available after five reward ad views.
/// </summary>
public class UIAdBoostDlg : MonoBehaviour
{
	public AdBoostSlot[] slots;

	public TextMesh viewCountText;

	/// <summary>
	/// Subscribed only while shown, so a hidden dialog does not redraw on boost events.
	/// </summary>
	void OnEnable()
	{
		DataClass.Instance.OnAdBoostStart.OnAction += UpdateUI;
		DataClass.Instance.OnAdBoostEnd.OnAction += UpdateUI;
		DataClass.Instance.OnRewardAdsActionEnd.OnAction += UpdateUI;

		UpdateUI();
	}

	void OnDisable()
	{
		DataClass.Instance.OnAdBoostStart.OnAction -= UpdateUI;
		DataClass.Instance.OnAdBoostEnd.OnAction -= UpdateUI;
		DataClass.Instance.OnRewardAdsActionEnd.OnAction -= UpdateUI;
	}

	/// <summary>
	/// Re-reads every slot's timer first; when any slot has a running timer the others are shown
	/// as blocked.
	/// </summary>
	public void UpdateUI()
	{
		bool boostIsActive = false;

		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].Init();
			if (slots[i]._timer != null)
				boostIsActive = true;
		}

		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].UpdateUI(boostIsActive);
		}

		if (viewCountText != null)
		{
			// Shown against the five views one boost costs, capped at 5/5.
			viewCountText.text = string.Format("{0}/{1}", Mathf.Min(DataClass.Instance.userData.adRewardsViewCount.Val, 5), 5);
		}
	}
}
