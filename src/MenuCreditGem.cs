using UnityEngine;

/// <summary>
/// Gem shop page. The first-purchase marks stay shown until the "firstInApp" flag is 1.
/// </summary>
public class MenuCreditGem : MonoBehaviour
{
    public GameObject[] firstInappMark;

    void OnEnable()
    {
        if (!StartFlag.isStart) return;

        UpdateFirstInappMark();
    }

    public void UpdateFirstInappMark()
    {
        bool isFirst = DataClass.Instance.userData.GetFlag("firstInApp") != 1;

        if (firstInappMark == null) return;
        for (int i = 0; i < firstInappMark.Length; i++)
        {
            if (firstInappMark[i] != null)
                firstInappMark[i].SetActive(isFirst);
        }
    }
}
