/*
 * Sells the ship pack, product 6, once and hands out its rewards in three steps. "shipPack" is 0
 * before purchase, 1 while rewards are pending and 2 when done. Reward 0 is granted on purchase
 * and reward 1 when the package dialog completes; the ships picked in the selection built from
 * reward 2 are granted last, together with flag 2. rewardData needs at least three entries.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPackageShipPack : MonoBehaviour
{
    // 상태별 팩 정보 오브젝트
    public DCTab stateTab;

    public Text bluePrintText;

    RewardData[] rewardData;

    //==============
    [Header("-- 비용 --")]
    public TextMesh costText;

    // 이벤트
    void OnEnable()
    {
        rewardData = AppData.Instance.packageShipReward;

        // Set before the start check, so the label fills in even when the refresh is skipped.
        bluePrintText.text = string.Format("{0} {1} <color=yellow>x 3</color>", Localization.Get("gradeA").ToUpper(), Localization.Get("shipItemBluePrint").ToUpper());

        if (!StartFlag.isStart) return;

        // UI 갱신
        UpdateUI();

        // 비용 텍스트
        UpdateCostUI();
    }
    
    void UpdateCostUI()
    {
        costText.text = PurchaseHandler.Instance.price[6];
    }

    void UpdateUI()
    {
        // Flag 1 shows tab 3, flag 2 or more tab 1; below that, level 10 or higher shows tab 2,
        // else tab 0.
        UserData uData = DataClass.Instance.userData;

        // 구매 여부 확인
        if (uData.GetFlag("shipPack") == 1)
        {
            stateTab.TabSelect(3);
        }
        // 구매 했으면 구매 완료로
        else if (uData.GetFlag("shipPack") > 1)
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




    public void ButtonAct_PurchaseItem()
    {
        // Blocks both the pending and the finished state.
        UserData uData = DataClass.Instance.userData;

        // 구매 했으면 리턴
        if (uData.GetFlag("shipPack") > 0) return;


        MenuDialogue menu = MenuProvider.Instance.InstanceMenu("MenuDialogue", "UIAnchor").GetComponent<MenuDialogue>();

        menu.Init(string.Format("{0}\n{1}", Localization.Get("packageShip"), Localization.Get("packageBuyDesc").ToUpper()),
            Localization.Get("yes").ToUpper(), Localization.Get("no").ToUpper(),
            (int selectNum) =>
            {
                if (selectNum == 0)
                {
                    PurchaseHandler.Instance.BuyItem(6, ActionPurchaseItem);
                }
            });
    }

    /// <summary>
    /// Same as the dialog callback above, for product 6.
    /// </summary>
    void ActionBuy(int selectNum)
    {
        if (selectNum == 0)
        {
            PurchaseHandler.Instance.BuyItem(6, ActionPurchaseItem);
        }
    }

    public void ButtonAct_Get()
    {
        // 구매 후 보상 수령이 끝나지 않은 경우에만
        if (DataClass.Instance.userData.GetFlag("shipPack") != 1) return;

        // Re-enters ActionPurchaseItem as a success, running the chain again from reward 0.
        ActionPurchaseItem("get item", true);
    }

    void ActionPurchaseItem(string id, bool isSuccess)
    {
        Debug.Log(id + ", " + isSuccess);  

        if (isSuccess)
        {
            // 보상
            DCUtility.soundPopAtOrigin("levelUp");
            // Saved as pending before rewards are given, so an interrupted chain leaves the pack
            // resumable through ButtonAct_Get.
            DataClass.Instance.userData.SetFlag("shipPack", 1);

            // 저장
            DataClass.Instance.SaveUserData();

            // UI 갱신
            UpdateUI();

            DataClass.Instance.PlayerGetPackageReward(rewardData[0]);

            MenuDialogueGetPackage menu = MenuProvider.Instance.InstanceMenu("MenuDialogueGetPackage", "UIAnchor").GetComponent<MenuDialogueGetPackage>();
            menu.Init(1, ActionGetReward1);
        }
    }

    void ActionGetReward1()
    {
        // Reward 1 is granted before the blueprint dialog opens; that dialog's callback then opens
        // the ship selection.
        DataClass.Instance.PlayerGetPackageReward(rewardData[1]);

        MenuDialoguePackageBPrint menu = MenuProvider.Instance.InstanceMenu("MenuDialoguePackageBPrint", "UIAnchor").GetComponent<MenuDialoguePackageBPrint>();
        menu.Init(rewardData[1], ActionGetReward2);
    }

    void ActionGetReward2()
    {
        MenuDialogueSelectShip menu = MenuProvider.Instance.InstanceMenu("MenuDialogueSelectShip", "UIAnchor").GetComponent<MenuDialogueSelectShip>();
        menu.Init(rewardData[2], GetShipReward);
    }




    /// <summary>
    /// Flag, ships and save happen together in this last step, so the pack counts as done only
    /// after ships are chosen.
    /// </summary>
    void GetShipReward(string[] shipIds)
    {
        // 구매 여부 갱신
        DataClass.Instance.userData.SetFlag("shipPack", 2);

        // 보상
        DataClass.Instance.PlayerGetRewardShip(shipIds);

        // 저장
        DataClass.Instance.SaveUserData();

        // UI 갱신
        UpdateUI();
    }
}
