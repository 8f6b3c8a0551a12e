/*
 * Runs the credit shop: lists in-app gem packs and lets gems buy fixed amounts of gas or mineral.
 * Gas and mineral buttons are enabled only when the purchase fits under the mine's capacity, and
 * they refresh on each mining income event and after each purchase. Gem packs go through
 * PurchaseHandler; the first successful one pays the first-time amount and sets the "firstInApp"
 * flag, after which the pack texts switch to the regular amounts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICredit : MonoBehaviour
{
    public Button[] gasButton;
    public Button[] mineralBtn;

    public TextMesh[] gainCost;
    public TextMesh[] gemCost;

    void Start()
    {
        UpdateUIInApp();
    }

    void OnEnable()
    {
        // Before the game has started no subscription is made; OnDisable keeps the same guard so
        // subscribe and unsubscribe stay paired.
        if (!StartFlag.isStart) return;

        DataClass.Instance.OnMiningResourceIncome.OnAction += UpdateUI;

        UpdateUI();
    }


    void OnDisable()
    {
        if (!StartFlag.isStart) return;

        DataClass.Instance.OnMiningResourceIncome.OnAction -= UpdateUI;
    }

    private void UpdateUIInApp()
    {
		// Flag value 1 means an in-app purchase was already made; any other value, including 0,
		// counts as first.
		bool isFirst = DataClass.Instance.userData.GetFlag("firstInApp") != 1;

        // Loop length follows gainCost, so gemCost and the price list must hold at least as many
        // entries.
        for (int i = 0; i < gainCost.Length; i++)
        {
            gemCost[i].text = PurchaseHandler.Instance.price[i];
            gainCost[i].text = AppData.Instance.GetInappString(i, isFirst);
        }
    }


    private void UpdateUI()
    {
        UserData uData = DataClass.Instance.userData;

        ResMineData gasMineData = uData.gasMineData;
        ResMineData mineralMineData = uData.mineralMineData;

        // When the array is non-empty it must hold five buttons, indices 0 to 4. Each amount
        // matches ActionBuyGas; for example with 1000 gas and capacity 5000, 1000 + 1500 = 2500
        // fits so button 0 is enabled, while 1000 + 4500 = 5500 does not so button 1 is disabled.
        if (gasButton.Length > 0)
        {
            int gasInfo = (int)gasMineData.GetCapacity();
            gasButton[0].interactable = uData.gas.Val + 1500 <= gasInfo;
            gasButton[1].interactable = uData.gas.Val + 4500 <= gasInfo;
            gasButton[2].interactable = uData.gas.Val + 13500 <= gasInfo;
            gasButton[3].interactable = uData.gas.Val + 30000 <= gasInfo;
            gasButton[4].interactable = uData.gas.Val + 75000 <= gasInfo;
        }

        if (mineralBtn.Length > 0)
        {
            // Same rule as gas, using the amounts from ActionBuyMineral.
            int mineralInfo = (int)mineralMineData.GetCapacity();
            mineralBtn[0].interactable = uData.mineral.Val + 3000 <= mineralInfo;
            mineralBtn[1].interactable = uData.mineral.Val + 9000 <= mineralInfo;
            mineralBtn[2].interactable = uData.mineral.Val + 27000 <= mineralInfo;
            mineralBtn[3].interactable = uData.mineral.Val + 60000 <= mineralInfo;
            mineralBtn[4].interactable = uData.mineral.Val + 150000 <= mineralInfo;
        }
    }




    public void ButtonAct_Gem(int num)
    {
        PurchaseHandler.Instance.BuyItem(num, (id, success) =>
        {
			Debug.Log(id + ", " + success);
            if (success)
            {
				// Read before the flag is set below, so this purchase still gets the first-time
				// reward; the UpdateUIInApp call at the end then switches the pack texts to their
				// regular amounts.
				bool isFirst = DataClass.Instance.userData.GetFlag("firstInApp") != 1;

				// 보상
				int reward = AppData.Instance.GetTotalInAppCost(num, isFirst);
                DataClass.Instance.userData.gem.Val += reward;

                // 인앱 구매 여부 true
				DataClass.Instance.userData.SetFlag("firstInApp", 1);

				// 저장
                DataClass.Instance.SaveUserData();

                // 젬 화면 first인앱 마크 끄기
                MenuCreditGem gemMenu = GetComponent<MenuCreditGem>();
                if(gemMenu != null)
				{
                    gemMenu.UpdateFirstInappMark();
                }

				// UI 갱신
				UpdateUIInApp();
			}
        });
    }


    public void ButtonAct_Mineral(int num)
    {
        MenuDialogue menu = MenuProvider.Instance.InstanceMenu("MenuDialogue", "UIAnchor").GetComponent<MenuDialogue>();

        menu.Init(Localization.Get("buyMineral"), Localization.Get("yes"), Localization.Get("no"),
            (int s) =>
            {
                // Only selection 0 goes on to the purchase; any other selection does nothing.
                if (s == 0)
                {
                    ActionBuyMineral(num);
                }
            });
    }
    void ActionBuyMineral(int num)
    {
        int cost = 0;
        int mineral = 0;
        // Maps the tier index to gem cost and mineral amount, e.g. tier 2 spends 900 gems for
        // 27000 mineral; an index outside 0 to 4 leaves both at zero.
        switch (num)
        {
            case 0: cost = 100; mineral = 3000; break;
            case 1: cost = 300; mineral = 9000; break;
            case 2: cost = 900; mineral = 27000; break;
            case 3: cost = 2000; mineral = 60000; break;
            case 4: cost = 5000; mineral = 150000; break;
        }

        if (DataClass.Instance.userData.ConsumeCost(new DCCost(DCCostType.Gem, cost)))
        {
            DataClass.Instance.userData.mineral.Val += mineral;

            // save
            DataClass.Instance.SaveUserData();
        }
        else
        {
            NotEnoughCredit.PopNotEnoughDlg(DCCostType.Gem);
        }

        // Runs whether or not gems were spent, so the button states match the new mineral amount.
        UpdateUI();
    }

    public void ButtonAct_Gas(int num)
    {
        MenuDialogue menu = MenuProvider.Instance.InstanceMenu("MenuDialogue", "UIAnchor").GetComponent<MenuDialogue>();

        menu.Init(Localization.Get("buyGas"), Localization.Get("yes"), Localization.Get("no"),
            (int s) =>
            {
                if (s == 0)
                {
                    ActionBuyGas(num);
                }
            });
    }
    void ActionBuyGas(int num)
    {
        int cost = 0;
        int gas = 0;
        switch (num)
        {
            case 0: cost = 100; gas = 1500; break;
            case 1: cost = 300; gas = 4500; break;
            case 2: cost = 900; gas = 13500; break;
            case 3: cost = 2000; gas = 30000; break;
            case 4: cost = 5000; gas = 75000; break;
        }

        if (DataClass.Instance.userData.ConsumeCost(new DCCost(DCCostType.Gem, cost)))
        {
            DataClass.Instance.userData.gas.Val += gas;

            // save
            DataClass.Instance.SaveUserData();
        }
        else
        {
            NotEnoughCredit.PopNotEnoughDlg(DCCostType.Gem);
        }

        UpdateUI();
    }




    public void ButtonAct_MineralMine()
    {
        // The static tab indices are set before the MANAGE event so they are in place when it is
        // handled; the resource tab is 0 here and 1 for the gas mine.
        UISub.currentTabNum = 4;
        UIResourceTab.currentTabNum = 0;
        GameControl.Instance.currentFsm.SendEvent("MANAGE");
    }

    public void ButtonAct_GasMine()
    {
        UISub.currentTabNum = 4;
        UIResourceTab.currentTabNum = 1;
        GameControl.Instance.currentFsm.SendEvent("MANAGE");
    }


}
