using UnityEngine;

/// <summary>
/// The game's tuning values and reward tables, set in its prefab (Resources boot/AppData). The
/// first instance is AppData.Instance and lives across scenes.
/// </summary>
public class AppData : MonoBehaviour
{
    public static AppData Instance;

    [Header("Rewards")]
    /// <summary>Reward of each stage of the first galaxy, by stage index.</summary>
    public RewardData[] stageClearReward;
    public RewardData firstPVPLoseReward;
    public AttendanceRewardData attReward;
    public TipCompleteRewardData[] tipRewards;

    [Header("Packages")]
    public RewardData[] packageShipReward;
    public RewardData[] packageCrewReward;
    public RewardData[] packageMineReward;
    /// <summary>Growth package reward for level tier level / 5.</summary>
    public RewardData[] packageGrowthReward;

    [Header("Costs")]
    /// <summary>Price of a crew member's first, second and third training.</summary>
    public DCCost[] trainingCost;
    /// <summary>Price of unlocking a training slot, by the number of slots already unlocked.</summary>
    public DCCost[] trainingSlotUnlockCost;
    public DCCost crewHireSGradeCost;
    /// <summary>Seconds of waiting one gem skips.</summary>
    public float timeSkipSecondsPerGem = 300f;

    [Header("In-app gems")]
    /// <summary>Gems bought by each in-app product; the first purchase ever gives twice as many.</summary>
    public int[] inAppGems;

    [Header("PvP")]
    public float maxPVPAtk;
    public float maxPVPDef;
    /// <summary>Enemy stat increase per PvP win in a row.</summary>
    public float winAddStatsInterval;

    [Header("Mines")]
    public ResMineData.MineConst mineralMineConst;
    public ResMineData.MineConst gasMineConst;

    [Header("Fonts")]
    public LocalData[] localData;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Font settings for a language code, or null when the language has none.
    /// </summary>
    public LocalData GetLocalData(string localCode)
    {
        if (localData == null)
            return null;
        for (int i = 0; i < localData.Length; i++)
        {
            if (localData[i] != null && localData[i].localCode == localCode)
                return localData[i];
        }
        return null;
    }

    /// <summary>
    /// Gems to skip the time left: one per timeSkipSecondsPerGem started, at least one. Example:
    /// 301 s at 300 s per gem costs 2.
    /// </summary>
    public DCCost GetTimeSkipcost(float leftSeconds)
    {
        int gems = Mathf.Max(1, Mathf.CeilToInt(leftSeconds / timeSkipSecondsPerGem));
        return new DCCost(DCCostType.Gem, gems);
    }

    /// <summary>
    /// Gems the in-app product gives, doubled for the first purchase ever.
    /// </summary>
    public int GetTotalInAppCost(int productNum, bool isFirst)
    {
        if (inAppGems == null || productNum < 0 || productNum >= inAppGems.Length)
            return 0;
        return inAppGems[productNum] * (isFirst ? 2 : 1);
    }

    /// <summary>
    /// What the in-app product gives, as shown on its button: "x1,000", or "x1,000 +1,000" with the
    /// first-purchase bonus.
    /// </summary>
    public string GetInappString(int productNum, bool isFirst)
    {
        if (inAppGems == null || productNum < 0 || productNum >= inAppGems.Length)
            return string.Empty;
        int gems = inAppGems[productNum];
        return isFirst ? string.Format("x{0:N0} +{0:N0}", gems) : string.Format("x{0:N0}", gems);
    }

    /// <summary>
    /// The reward of the tip with this id, or null.
    /// </summary>
    public TipCompleteRewardData GetTipRewardData(string tipId)
    {
        if (tipRewards == null)
            return null;
        for (int i = 0; i < tipRewards.Length; i++)
        {
            if (tipRewards[i] != null && tipRewards[i].tipId == tipId)
                return tipRewards[i];
        }
        return null;
    }
}
