using System;
using UnityEngine;

/// <summary>
/// One tech line in the tech section of the parts tree: its name, level, effect and level-up cost,
/// and the level-up button. techNum is the index TechConst.GetTechConst takes (0 laser ... 4
/// special).
/// </summary>
public class UITechEntity : MonoBehaviour {

    public int techNum;
    public string nameId;

    public TextMesh nameText;
    public TextMesh levelText;
    public TextMesh effectText;
    public DCCostArrayUI levelUpCost;
    /// <summary>
    /// 0 shows the cost and the level-up button, 1 an upgrade in progress, 2 max level.
    /// </summary>
    public DCTab stateTab;

    void OnEnable()
    {
        if (!StartFlag.isStart)
            return;

        UpdateUI();
        // The focus id is the tech's name, as UIShipBuildAdv sets it for a ship that needs a level.
        if (UIPartBuild.focusPartsId == TechConst.GetTechTimerName(techNum))
        {
            UIPartBuild.Instance.SetFocusMark(0, transform);
            UIPartBuild.focusPartsId = null;
        }
        DataClass.Instance.OnTechUpdate.OnAction += UpdateUI;
    }

    void OnDisable()
    {
        DataClass.Instance.OnTechUpdate.OnAction -= UpdateUI;
    }

    TechData GetTechData()
    {
        UserData ud = DataClass.Instance.userData;
        switch (techNum)
        {
            case 0: return ud.techLaser;
            case 1: return ud.techMissile;
            case 2: return ud.techPulse;
            case 3: return ud.techDefense;
            default: return ud.techSpecial;
        }
    }

    void UpdateUI()
    {
        TechConst tc = TechConst.GetTechConst(techNum);
        int level = GetTechData().currentLevel.Val;

        nameText.text = Localization.Get(nameId).ToUpper();
        levelText.text = string.Format("LV {0}", level);
        effectText.text = string.Format(Localization.Get(tc.effectStrFormat), tc.GetEffect(level));

        // The button is offered only below maxLevel and while no upgrade runs (a start time of 0).
        if (level >= tc.maxLevel)
        {
            stateTab.TabSelect(2);
            levelUpCost.Clear();
        }
        else if (GetTechData().upgradeStartTime.Val != 0)
        {
            stateTab.TabSelect(1);
            levelUpCost.Clear();
        }
        else
        {
            stateTab.TabSelect(0);
            levelUpCost.Cost = tc.GetLevelUpCost(level);
        }
    }

    public void ButtonAct_LevelUp()
    {
        UserData ud = DataClass.Instance.userData;
        TechConst tc = TechConst.GetTechConst(techNum);
        TechData td = GetTechData();
        DCCost[] cost = tc.GetLevelUpCost(td.currentLevel.Val);

        // The cost is taken before the timer starts; DataClass.LevelUpTech raises the level when
        // it ends.
        if (ud.ConsumeCost(cost))
        {
            td.upgradeStartTime.Val = DateTime.Now.ToOADate();
            TimerBuildRecord.AddTimer(TechConst.GetTechTimerName(techNum), tc.GetUpgradeTime(td.currentLevel.Val), "LevelUpTech");
            UpdateUI();
            DCUtility.soundPopAtOrigin("upgrade");
            DataClass.Instance.SaveUserData();
        }
        else
        {
            NotEnoughCredit.PopNotEnoughDlg(cost);
        }
    }
}
