/*
 * Sells the growth pack, product 9, and shows its per-level rewards. A "growthPack" flag above 0
 * marks it bought; each reward row then opens at a player level derived from its index and is
 * marked claimed through its own flag. UpdateUI sets every row's tab and counts claimable rows for
 * the badge, and it runs again after each claim through the callback passed in
 * ButtonAct_GetReward.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPackageGrowth : MonoBehaviour
{
    // 상태별 팩 정보 오브젝트
    public DCTab stateTab;
    public DCTab[] levelRewardState;

    public GameObject tipContentsObj;
    public GameObject remainRewardBadge;
    public TextMesh remainRewardText;

    // 상단 타이틀
    public Text mineralMineTitleText;
    public Text TextcrewTitle1Text;
    public Text TextcrewTitle2Text;
    public Text bluePrintText;



    //==============
    [Header("-- 비용 --")]
    public TextMesh costText;

    // 이벤트
    void OnEnable()
    {
        // The tip is hidden before the start check; the titles below are filled only after the
        // game has started.
        tipContentsObj.SetActive(false);

        if (!StartFlag.isStart) return;

        // UI 갱신
        UpdateUI();

        // 비용 텍스트
        UpdateCostUI();


        mineralMineTitleText.text = string.Format("{0} {1} <color=yellow>x 10</color>", Localization.Get("gas").ToUpper(), Localization.Get("mine").ToUpper());
        mineralMineTitleText.text += string.Format("\n{0} {1} <color=yellow>x 10</color>", Localization.Get("mineral").ToUpper(), Localization.Get("mine").ToUpper());
        TextcrewTitle1Text.text = string.Format("{0} {1} <color=yellow>x 2</color>", Localization.Get("gradeA").ToUpper(), Localization.Get("pp-crew").ToUpper());
        TextcrewTitle2Text.text = string.Format("{0} {1} <color=yellow>x 2</color>", Localization.Get("gradeS").ToUpper(), Localization.Get("pp-crew").ToUpper());
        bluePrintText.text = string.Format("{0} {1} <color=yellow>x 3</color>", Localization.Get("gradeS").ToUpper(), Localization.Get("shipItemBluePrint").ToUpper());
    }

    void UpdateCostUI()
    {
        costText.text = PurchaseHandler.Instance.price[9];
    }

    void UpdateUI()
    {
        // 구매 여부 확인
        bool finished = DataClass.Instance.userData.GetFlag("growthPack") > 0;
        stateTab.TabSelect(finished ? 1 : 0);

        // 각 레벨별 상품 갱신
        UserData uData = DataClass.Instance.userData;
        int remain = 0;
        // Row i opens at level 5(i+1) − 1 and is claimed under "growthRewardGet" plus 5(i+1), so
        // row 0 uses level 4 and growthRewardGet5. Tab 0 means not bought or level too low, 1
        // claimed, 2 claimable. At level 12 with the pack bought and nothing claimed, rows 0 and 1
        // are claimable and row 2 (level 14) is not, so remain is 2.
        for (int i = 0; i < levelRewardState.Length; i++)
        {
            // 구매 했을 경우
            // 해당 레벨업 제한에 들어갔을 경우
            if (!finished || uData.playerLevel.Level < ((i + 1)*5)-1)
            {
                levelRewardState[i].TabSelect(0);
            }
            else if (uData.GetFlag("growthRewardGet" + ((i+1)*5)) > 0)
            {
                levelRewardState[i].TabSelect(1);
            }
            else
            {
                // 만일 획득 가능일 경우 카운트
                remain++;

                levelRewardState[i].TabSelect(2);
            }
        }

        // 만일 획득 가능이 1이상일 경우 배지 표시
        remainRewardBadge.SetActive(remain > 0);
        remainRewardText.text = remain.ToString();
    }



    public void ButtonAct_ToggleTip()
    {
        if (tipContentsObj.activeSelf)
        {
            tipContentsObj.SetActive(false);
        }
        else
        {
            tipContentsObj.SetActive(true);
        }
    }


    public void ButtonAct_PurchaseItem()
    {
        // There is no pending state here; any flag above 0 counts as bought.
        bool finished = DataClass.Instance.userData.GetFlag("growthPack") > 0;

        // 구매 했으면 리턴
        if (finished) return;


        MenuDialogue menu = MenuProvider.Instance.InstanceMenu("MenuDialogue", "UIAnchor").GetComponent<MenuDialogue>();

        // 비용 결제 하시겠습니까?
        menu.Init(string.Format("{0}\n{1}", Localization.Get("growthPackage"), Localization.Get("packageBuyDesc").ToUpper()),
            Localization.Get("yes").ToUpper(), Localization.Get("no").ToUpper(),
            (int selectNum) =>
            {
                if (selectNum == 0)
                {
                    PurchaseHandler.Instance.BuyItem(9, ActionPurchaseItem);
                }
            });
    }

    /// <summary>
    /// Same handling as the dialog callback above: selection 0 starts the purchase of product 9.
    /// </summary>
    void ActionBuy(int selectNum)
    {
        if (selectNum == 0)
        {
            PurchaseHandler.Instance.BuyItem(9, ActionPurchaseItem);
        }
    }

    void ActionPurchaseItem(string id, bool isSuccess)
    {
        Debug.Log(id + ", " + isSuccess);  

        if (isSuccess)
        {
            // 보상
            DCUtility.soundPopAtOrigin("levelUp");
            // The flag is set and rows refreshed before reward 0 is granted, so rows already
            // reached by the current level show as claimable at once.
            DataClass.Instance.userData.SetFlag("growthPack", 1);

            // UI 갱신
            UpdateUI();

            DataClass.Instance.PlayerGetPackageGrowthReward(0);

            MenuDialogueGetPackage menu = MenuProvider.Instance.InstanceMenu("MenuDialogueGetPackage", "UIAnchor").GetComponent<MenuDialogueGetPackage>();
            menu.Init(4, ActionGet);
        }
    }

    /// <summary>
    /// Completion callback for the package dialog; no further step follows.
    /// </summary>
    void ActionGet()
    {
    }


    public void ButtonAct_GetReward(int levelNum)
    {
        DCUtility.soundPopAtOrigin("levelUp");

        // Passing UpdateUI as the callback refreshes the rows and the badge after the claim
        // completes.
        DataClass.Instance.PlayerGetPackageGrowthRewardAndShwDlg(levelNum, UpdateUI);
    }

}
