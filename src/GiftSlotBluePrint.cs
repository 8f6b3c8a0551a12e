/*
 * Shows blueprint reward counts in a row of slots. A slot whose count is zero or less is hidden;
 * the others show "x" plus the count.
 */
using UnityEngine;

public class GiftSlotBluePrint : MonoBehaviour {

    [System.Serializable]
    public struct BlueprintSlot
    {
        public GameObject anchor;
        public UnityEngine.UI.Text amountText;

        public void UpdateNum(int num)
        {
            if (num <= 0)
            {
                anchor.SetActive(false);
            }
            else
            {
                anchor.SetActive(true);
                amountText.text = "x" + num;
            }
        }
    }

    public BlueprintSlot[] printSlot;

    public void UpdateBlueprint(int type, int num)
    {
        for (int i = 0; i < printSlot.Length; i++)
        {
            // Only the slot at index type shows num, and every other slot gets zero and is hidden.
            // For example, type 1 with num 3 shows only slot 1, as x3.
            printSlot[i].UpdateNum(i == type ? num : 0);
        }
    }

    /// <summary>
    /// Needs at least three slots, filled in order with gradeB, gradeA and gradeS.
    /// </summary>
    public void UpdateBlueprint(int gradeB, int gradeA, int gradeS)
    {
        printSlot[0].UpdateNum(gradeB);
        printSlot[1].UpdateNum(gradeA);
        printSlot[2].UpdateNum(gradeS);
    }
}
