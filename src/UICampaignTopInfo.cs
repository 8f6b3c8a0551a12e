using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Campaign goal display at the top of the battle screen: the current goal, its defeat count and
/// the time left. The last instance to wake is Instance.
/// </summary>
public class UICampaignTopInfo : MonoBehaviour
{
	public static UICampaignTopInfo Instance;

	public TextMesh goalText;
	public TextMesh countText;
	public TextMesh timeText;
	/// <summary>
	/// Shown once the last goal is cleared.
	/// </summary>
	public GameObject clearMarkObj;

	List<StageConst.GoalType> _goalList = new List<StageConst.GoalType>();

	void Awake()
	{
		Instance = this;
		_goalList.Clear();
		if (clearMarkObj != null)
			clearMarkObj.SetActive(false);
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	/// <summary>
	/// Starts showing a goal; its timer starts empty until the battle fills it. A new goal's count
	/// starts empty too, while the goal shown again after a retry keeps its count.
	/// </summary>
	public void AppendGoal(StageConst.GoalType goalType)
	{
		bool isRetry = _goalList.Count > 0 && _goalList[_goalList.Count - 1] == goalType;
		_goalList.Add(goalType);

		goalText.text = Localization.Get(GetGoalTextKey(goalType));
		goalText.color = Color.white;
		if (!isRetry)
			countText.text = string.Empty;
		timeText.text = string.Empty;
		if (clearMarkObj != null)
			clearMarkObj.SetActive(false);
	}

	/// <summary>
	/// Marks the goal shown last as cleared; with no goal shown it does nothing.
	/// </summary>
	public void ClearLastGoal()
	{
		if (_goalList.Count == 0)
			return;

		goalText.color = Color.green;
		timeText.text = string.Empty;
		if (clearMarkObj != null)
			clearMarkObj.SetActive(true);
	}

	/// <summary>
	/// Enemies destroyed so far out of all enemies, as "3/10".
	/// </summary>
	public void SetDefeatAllText(int count, int maxCount)
	{
		countText.text = string.Format("{0}/{1}", count, maxCount);
	}

	/// <summary>
	/// Special targets destroyed so far out of all special targets, as "1/2".
	/// </summary>
	public void SetDefeatSpecText(int count, int maxCount)
	{
		countText.text = string.Format("{0}/{1}", count, maxCount);
	}

	/// <summary>
	/// Seconds left, shown as a clock; negative values show 0.
	/// </summary>
	public void UpdateTimeText(int leftTime)
	{
		timeText.text = DCUtility.GetTimeString(Mathf.Max(0, leftTime));
	}

	/// <summary>
	/// The goal texts are the ones the battle shows when each goal starts.
	/// </summary>
	string GetGoalTextKey(StageConst.GoalType goalType)
	{
		switch (goalType)
		{
		case StageConst.GoalType.move:
			return "obj-st01";
		case StageConst.GoalType.destroy:
			return "obj-depeatSpecEnemy";
		case StageConst.GoalType.protect:
			return "obj-defenseBase";
		case StageConst.GoalType.destroyAll:
			return "obj-defeatAll";
		case StageConst.GoalType.survive:
			return "obj-survive";
		}
		return string.Empty;
	}
}
