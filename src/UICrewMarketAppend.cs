using UnityEngine;

/// <summary>
/// Market refill panel of the crew hiring screen (UICrewHiring state 1). Shows the three recruits
/// waiting to arrive. The normal refill is free once its 12-hour timer has run out (or when no
/// timer runs); the S-grade refill costs AppData.crewHireSGradeCost. Confirming refills the market
/// through UICrewHiring.Action_Append / Action_AppendS and closes the panel.
/// </summary>
public class UICrewMarketAppend : MonoBehaviour
{
    public UICrewHiring crewHiring;

    public CrewSimpleEntity[] slots;
    /// <summary>
    /// 0 normal refill ready, 1 normal refill waiting for its timer, 2 S-grade refill.
    /// </summary>
    public DCTab stateTab;
    public UITimeGauge timeGauge;
    public DCCostUI costUI;

    private bool _isNormal = true;

    /// <summary>
    /// isNormal true for the free normal refill, false for the paid S-grade one.
    /// </summary>
    public void Init(bool isNormal)
    {
        _isNormal = isNormal;
        UpdateUI();
    }

    UICrewHiring Hiring
    {
        get { return crewHiring != null ? crewHiring : UICrewHiring.Instance; }
    }

    /// <summary>
    /// The free refill is ready when the market state is 1 (set by the timer's NewCrewIncoming),
    /// or when no refill timer is running at all.
    /// </summary>
    bool IsNormalReady()
    {
        UserData ud = DataClass.Instance.userData;
        return ud.crewMarketState.Val == 1 || TimerBuildRecord.GetTimerRecord("newCrewIncoming") == null;
    }

    void UpdateUI()
    {
        UserData ud = DataClass.Instance.userData;
        var standby = _isNormal ? ud.crewMarketNormalStandby : ud.crewMarketSgradeStandby;

        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].Init(i < standby.Count ? standby[i] : null);
        }

        if (!_isNormal)
        {
            stateTab.TabSelect(2);
            costUI.Cost = AppData.Instance.crewHireSGradeCost;
        }
        else if (IsNormalReady())
        {
            stateTab.TabSelect(0);
        }
        else
        {
            stateTab.TabSelect(1);
            timeGauge.InitWithBuildRecord(TimerBuildRecord.GetTimerRecord("newCrewIncoming"));
        }
    }

    /// <summary>
    /// Refills the market. A normal refill before its timer ends does nothing; an S-grade refill
    /// the player cannot pay for opens the shortage dialog.
    /// </summary>
    public void ButtonAct_Append()
    {
        UserData ud = DataClass.Instance.userData;

        if (_isNormal)
        {
            if (!IsNormalReady())
                return;

            Hiring.Action_Append();
        }
        else
        {
            DCCost cost = AppData.Instance.crewHireSGradeCost;
            if (!ud.ConsumeCost(cost))
            {
                NotEnoughCredit.PopNotEnoughDlg(cost);
                return;
            }

            Hiring.Action_AppendS();
        }

        GetComponent<IMenu>().Close();
    }

    /// <summary>
    /// Back to the market list without refilling.
    /// </summary>
    public void ButtonAct_Close()
    {
        Hiring.ButtonAct_CloseDetail();
        GetComponent<IMenu>().Close();
    }
}
