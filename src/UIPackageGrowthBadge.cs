/*
 * Shows how many growth pack rewards can be claimed, checking six rows by the same level and flag
 * rules as UIPackageGrowth each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPackageGrowthBadge : MonoBehaviour
{
    public GameObject badgeObj;
    public TextMesh remainText;

    // 이벤트
    void OnEnable()
    {
        if (!StartFlag.isStart) return;

        UserData uData = DataClass.Instance.userData;
        int remain = 0;
        // Without the pack every row is skipped, so remain stays 0 and the badge hides.
        bool finished = uData.GetFlag("growthPack") > 0;
        for (int i = 0; i < 6; i++)
        {
            // 구매 안헀으면 패쓰
            if (!finished) continue;

            // 해당 레벨에 도달하지 못했으면 패쓰
            if (uData.playerLevel.Level < ((i + 1) * 5) - 1)
                continue;

            // 이미 보상 획득 했으면 패쓰
            if (uData.GetFlag("growthRewardGet" + ((i + 1) * 5)) > 0)
                continue;


            remain++;
        }

        badgeObj.SetActive(remain > 0);
        remainText.text = remain.ToString();
    }
}
