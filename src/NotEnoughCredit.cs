/*
 * Tells the player a resource is short and offers to open the credit screen. Each cost type (gem,
 * mineral, gas) gets its own localized yes/no dialog. Answering 0 calls PopCreditMenu with tab 0,
 * 1 or 2. PopCreditMenu stores that tab in UICreditTab's static field. If the game FSM is already
 * in fsmCredit it refreshes the tab in place; otherwise it sends the CREDIT event. The array
 * overload first sums the amounts per type and then reports at most one shortage.
 */
using UnityEngine;
using DG.Tweening;

public static class NotEnoughCredit  {
	private static System.Action<int> manCancelAct;
    private static System.Action<int> manCreditAct;
    private static System.Action<int> manOKAct;

    public static void PopNotEnoughDlg(DCCostType costType)
    {
        if (costType == DCCostType.Gem)
        {
            Transform dialog = MenuProvider.Instance.InstanceMenu("MenuDialogue", "UIAnchor");
            MenuDialogue md = dialog.GetComponent<MenuDialogue>();
            // Only a result of 0, the first choice, leads to the credit screen; any other result
            // does nothing here.
            md.Init(Localization.Get("notEnoughGem").ToUpper(), Localization.Get("yes").ToUpper(), Localization.Get("no").ToUpper(), delegate (int num) {
                if (num == 0)
                {
                    PopCreditMenu(0);
                }
            });
        }
        if (costType == DCCostType.Mineral)
        {
            Transform dialog = MenuProvider.Instance.InstanceMenu("MenuDialogue", "UIAnchor");
            MenuDialogue md = dialog.GetComponent<MenuDialogue>();
            md.Init(Localization.Get("notEnoughMineral").ToUpper(), Localization.Get("yes").ToUpper(), Localization.Get("no").ToUpper(), delegate (int num) {
                if (num == 0)
                {
                    PopCreditMenu(1);
                }
            });
        }
        if (costType == DCCostType.Gas)
        {
            Transform dialog = MenuProvider.Instance.InstanceMenu("MenuDialogue", "UIAnchor");
            MenuDialogue md = dialog.GetComponent<MenuDialogue>();
            md.Init(Localization.Get("norEnoughGas").ToUpper(), Localization.Get("yes").ToUpper(), Localization.Get("no").ToUpper(), delegate (int num) {
                if (num == 0)
                {
                    PopCreditMenu(2);
                }
            });
        }
    }

    public static void PopCreditMenu(int num)
    {
        // The tab is set before either branch, so both the refreshed tab and a newly entered
        // credit state show the matching resource.
        UICreditTab.currentTabNum = num;

        if (GameControl.Instance.currentFsm.name == "fsmCredit")
        {
            UICreditTab.Instance.StateChange();
            return;
        }

        GameControl.Instance.currentFsm.SendEvent("CREDIT");
    }

    public static void PopNotEnoughDlg(DCCost cost)
    {
        PopNotEnoughDlg(cost.type);
    }

    public static void PopNotEnoughDlg(DCCost[] cost)
    {
        UserData ud = DataClass.Instance.userData;
        int gas = 0;
        int mineral = 0;
        int gem = 0;

        // Sums repeated entries per type: for example, Gem 5, Gem 3 and Gas 10 give gem 8 and gas
        // 10. Any other cost type is ignored.
        for (int i = 0; i < cost.Length; i++)
        {
            switch (cost[i].type)
            {
                case DCCostType.Gem:
                    gem += cost[i].amount;
                    break;
                case DCCostType.Mineral:
                    mineral += cost[i].amount;
                    break;
                case DCCostType.Gas:
                    gas += cost[i].amount;
                    break;
            }
        }

        // Checks gem, then gas, then mineral, so a player short on both gem and gas sees only the
        // gem dialog. If nothing is short, no dialog appears.
        if(gem > 0 && ud.gem.Val < gem)
        {
            PopNotEnoughDlg(DCCostType.Gem);            
        }
        else if(gas > 0 && ud.gas.Val< gas)
        {
            PopNotEnoughDlg(DCCostType.Gas);
        }
        else if(mineral > 0 && ud.mineral.Val < mineral)
        {
            PopNotEnoughDlg(DCCostType.Mineral);
        }

    }
}
