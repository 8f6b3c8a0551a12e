/*
 * Sells the mine pack, product 8, once and hands out its rewards. "minePack" is 0 before purchase,
 * 1 while rewards are pending and 2 when done. Reward 0 is granted on purchase and reward 1 when
 * the package dialog completes; the mine dialog's completion then saves flag 2. rewardData needs
 * at least two entries.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPackageMinePack : MonoBehaviour
{
    // 상태별 팩 정보 오브젝트
    public DCTab stateTab;

    public Text mineralMineTitle1Text;
    public Text mineralMineTitle2Text;

    RewardData[] rewardData;

    //==============
    [Header("-- 비용 --")]
    public TextMesh costText;

    // 이벤트
    void OnEnable()
    {
        rewardData = AppData.Instance.packageMineReward;

        // Titles are set before the start check, so they fill in even when the refresh is skipped.
        mineralMineTitle1Text.text = string.Format("{0} {1} <color=yellow>x 10</color>", Localization.Get("gas").ToUpper(), Localization.Get("mine").ToUpper());
        mineralMineTitle2Text.text = string.Format("{0} {1} <color=yellow>x 10</color>", Localization.Get("mineral").ToUpper(), Localization.Get("mine").ToUpper());

        if (!StartFlag.isStart) return;

        // UI 갱신
        UpdateUI();

        // 비용 텍스트
        UpdateCostUI();
    }
    
    void UpdateUI()
    {
        // Flag 1 shows tab 3, flag 2 or more tab 1; below that, level 10 or higher shows tab 2,
        // else tab 0.
        UserData uData = DataClass.Instance.userData;

        // 구매 여부 확인
        if (uData.GetFlag("minePack") == 1)
        {
            stateTab.TabSelect(3);
        }
        // 구매 했으면 구매 완료로
        else if (uData.GetFlag("minePack") > 1)
        {
            stateTab.TabSelect(1);
        }
        else
        {
            // 10레벨 이상
            if (uData.playerLevel.Level >= 10)
                stateTab.TabSelect(2);
            else
                stateTab.TabSelect(0);
        }
    }

    void UpdateCostUI()
    {
        costText.text = PurchaseHandler.Instance.price[8];
    }




    public void ButtonAct_PurchaseItem()
    {
        // Blocks both the pending and the finished state.
        UserData uData = DataClass.Instance.userData;

        // 구매 했으면 리턴
        if (uData.GetFlag("minePack") > 0) return;


        MenuDialogue menu = MenuProvider.Instance.InstanceMenu("MenuDialogue", "UIAnchor").GetComponent<MenuDialogue>();

        menu.Init(string.Format("{0}\n{1}", Localization.Get("packageMine"), Localization.Get("packageBuyDesc").ToUpper()),
            Localization.Get("yes").ToUpper(), Localization.Get("no").ToUpper(),
            (int selectNum) =>
            {
                if (selectNum == 0)
                {
                    PurchaseHandler.Instance.BuyItem(8, ActionPurchaseItem);
                }
            });
    }

    /// <summary>
    /// Same as the dialog callback above, for product 8.
    /// </summary>
    void ActionBuy(int selectNum)
    {
        if (selectNum == 0)
        {
            PurchaseHandler.Instance.BuyItem(8, ActionPurchaseItem);
        }
    }

    public void ButtonAct_Get()
    {
        // 구매 후 보상 수령이 끝나지 않은 경우에만
        if (DataClass.Instance.userData.GetFlag("minePack") != 1) return;

        // Re-enters ActionPurchaseItem as a success, running the chain again from reward 0.
        ActionPurchaseItem("get item", true);
    }

    void ActionPurchaseItem(string id, bool isSuccess)
    {
        if (isSuccess)
        {
            // 보상
            DCUtility.soundPopAtOrigin("levelUp");
            // Saved as pending before rewards are given, so an interrupted chain can be resumed
            // through ButtonAct_Get.
            DataClass.Instance.userData.SetFlag("minePack", 1);

            // 저장
            DataClass.Instance.SaveUserData();

            // UI 갱신
            UpdateUI();

            // 보상
            DataClass.Instance.PlayerGetPackageReward(rewardData[0]);

            MenuDialogueGetPackage menu = MenuProvider.Instance.InstanceMenu("MenuDialogueGetPackage", "UIAnchor").GetComponent<MenuDialogueGetPackage>();
            menu.Init(3, ActionGetReward1);
        }
    }

    void ActionGetReward1()
    {
        // Reward 1 is granted before its dialog opens; the dialog's callback only closes out the
        // flag.
        DataClass.Instance.PlayerGetPackageReward(rewardData[1]);

        MenuDialoguePackageMine menu = MenuProvider.Instance.InstanceMenu("MenuDialoguePackageMine", "UIAnchor").GetComponent<MenuDialoguePackageMine>();
        menu.Init(rewardData[1], GetMineReward);
    }




    void GetMineReward()
    {
        // 구매 여부 갱신
        DataClass.Instance.userData.SetFlag("minePack", 2);

        // 저장
        DataClass.Instance.SaveUserData();

        // UI 갱신
        UpdateUI();
    }
}
