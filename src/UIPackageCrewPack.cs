/*
 * Sells the crew pack, in-app product 7, once and walks the player through its rewards. The
 * "crewPack" flag is 0 before purchase, 1 after purchase while rewards are still being handed out,
 * and 2 once both crew picks are done. The chain runs ActionPurchaseItem, the package dialog, a
 * crew selection for reward 1, then another for reward 2; rewardData must hold at least three
 * entries.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPackageCrewPack : MonoBehaviour
{
    // 상태별 팩 정보 오브젝트
    public DCTab stateTab;

    public Text TextcrewTitle1Text;
    public Text TextcrewTitle2Text;



    // 획득 보상 데이타
    RewardData[] rewardData;

    //==============
    [Header("-- 비용 --")]
    public TextMesh costText;

    // 이벤트
    void OnEnable()
    {
        // Titles are set before the start check, so they fill in even when the rest of the refresh
        // is skipped.
        rewardData = AppData.Instance.packageCrewReward;

        TextcrewTitle1Text.text = string.Format("{0} {1} <color=yellow>x 2</color>", Localization.Get("gradeA").ToUpper(), Localization.Get("pp-crew").ToUpper());
        TextcrewTitle2Text.text = string.Format("{0} {1} <color=yellow>x 2</color>", Localization.Get("gradeS").ToUpper(), Localization.Get("pp-crew").ToUpper());


        if (!StartFlag.isStart) return;

        // UI 갱신
        UpdateUI();

        // 비용 텍스트
        UpdateCostUI();
    }

    void UpdateUI()
    {
        // Flag 1 shows tab 3, flag 2 or more tab 1; otherwise level decides, e.g. level 9 shows
        // tab 0 and level 10 shows tab 2.
        UserData uData = DataClass.Instance.userData;

        // 구매 여부 확인
        if (uData.GetFlag("crewPack") == 1)
        {
            stateTab.TabSelect(3);
        }
        // 구매 했으면 구매 완료로
        else if (uData.GetFlag("crewPack") > 1)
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
        costText.text = PurchaseHandler.Instance.price[7];
    }


    public void ButtonAct_PurchaseItem()
    {
        // Any flag above 0 blocks a second purchase, including the pending state 1.
        UserData uData = DataClass.Instance.userData;

        // 구매 했으면 리턴
        if (uData.GetFlag("crewPack") > 0) return;


        MenuDialogue menu = MenuProvider.Instance.InstanceMenu("MenuDialogue", "UIAnchor").GetComponent<MenuDialogue>();

        menu.Init(string.Format("{0}\n{1}", Localization.Get("packageCrew"), Localization.Get("packageBuyDesc").ToUpper()),
            Localization.Get("yes").ToUpper(), Localization.Get("no").ToUpper(),
            (int selectNum) =>
            {
                if (selectNum == 0)
                {
                    PurchaseHandler.Instance.BuyItem(7, ActionPurchaseItem);
                }
            });
    }

    /// <summary>
    /// Same handling as the dialog callback above: selection 0 starts the purchase of product 7.
    /// </summary>
    void ActionBuy(int selectNum)
    {
        if (selectNum == 0)
        {
            PurchaseHandler.Instance.BuyItem(7, ActionPurchaseItem);
        }
    }

    public void ButtonAct_Get()
    {
        // 구매 후 보상 수령이 끝나지 않은 경우에만
        if (DataClass.Instance.userData.GetFlag("crewPack") != 1) return;

        // Resumes a pending pack by re-entering ActionPurchaseItem as a success, which runs the
        // chain again from its first step.
        ActionPurchaseItem("get item", true);
    }

    void ActionPurchaseItem(string id, bool isSuccess)
    {
        if (isSuccess)
        {
            // 보상
            DCUtility.soundPopAtOrigin("levelUp");
            // Flag 1 is saved before any reward is given, so an interrupted chain leaves the pack
            // pending and ButtonAct_Get can resume it.
            DataClass.Instance.userData.SetFlag("crewPack", 1);

            // 저장
            DataClass.Instance.SaveUserData();

            // UI 갱신
            UpdateUI();

            // 보상
            DataClass.Instance.PlayerGetPackageReward(rewardData[0]);

            MenuDialogueGetPackage menu = MenuProvider.Instance.InstanceMenu("MenuDialogueGetPackage", "UIAnchor").GetComponent<MenuDialogueGetPackage>();
            menu.Init(2, ActionGetReward1);
        }
    }

    void ActionGetReward1()
    {
        // 크루 선택다이얼로그
        MenuDialogueSelectCrew menu = MenuProvider.Instance.InstanceMenu("MenuDialogueSelectCrew", "UIAnchor").GetComponent<MenuDialogueSelectCrew>();
        menu.Init(rewardData[1], GetCrewReward1);
    }

    void GetCrewReward1(int[] crewIndex)
    {
        DataClass.Instance.PlayerGetRewardCrew(rewardData[1].grade, crewIndex);

        ActionGetReward2();
    }

    void ActionGetReward2()
    {
        // 크루 선택다이얼로그
        MenuDialogueSelectCrew menu = MenuProvider.Instance.InstanceMenu("MenuDialogueSelectCrew", "UIAnchor").GetComponent<MenuDialogueSelectCrew>();
        menu.Init(rewardData[2], GetCrewReward2);
    }

    void GetCrewReward2(int[] crewIndex)
    {
        // Flag 2 is set only after the second crew pick, which ends the chain and moves the panel
        // to tab 1.
        DataClass.Instance.userData.SetFlag("crewPack", 2);

        DataClass.Instance.PlayerGetRewardCrew(rewardData[2].grade, crewIndex);

        // 저장
        DataClass.Instance.SaveUserData();

        // UI 갱신
        UpdateUI();
    }


}
