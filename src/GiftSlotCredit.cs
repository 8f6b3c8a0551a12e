/*
 * Displays gem, mineral and gas reward amounts, each as an icon plus an "x" count with group
 * separators. A resource whose amount is zero or less has both its icon and its text hidden. Each
 * single-resource method shows one resource and hides the other two by passing them zero.
 */
using UnityEngine;

public class GiftSlotCredit : MonoBehaviour {

    [System.Serializable]
    public struct ResSlot
    {
        public GameObject resIcon;
        public UnityEngine.UI.Text resAmount;

        public void UpdateNum(int num)
        {
            if (num <= 0)
            {
                resIcon.gameObject.SetActive(false);
                resAmount.gameObject.SetActive(false);
            }
            else
            {
                resIcon.gameObject.SetActive(true);
                resAmount.gameObject.SetActive(true);
                // N0 gives group separators and no decimals. For example, 12500 shows as x12,500
                // under a culture that groups with commas.
                resAmount.text = "x" + num.ToString("N0");
            }
        }
    }

    public ResSlot gemSlot;
    public ResSlot mineralSlot;
    public ResSlot gasSlot;

    public void RewardGem(int num)
    {
        gemSlot.UpdateNum(num);
        mineralSlot.UpdateNum(0);
        gasSlot.UpdateNum(0);
    }

    public void RewardMineral(int num)
    {
        gemSlot.UpdateNum(0);
        mineralSlot.UpdateNum(num);
        gasSlot.UpdateNum(0);
    }

    public void RewardGas(int num)
    {
        gemSlot.UpdateNum(0);
        mineralSlot.UpdateNum(0);
        gasSlot.UpdateNum(num);
    }

    /// <summary>
    /// Sets all three resources at once, and any amount that is not positive hides its slot.
    /// </summary>
    public void Reward(int gem, int mineral, int gas)
    {
        gemSlot.UpdateNum(gem);
        mineralSlot.UpdateNum(mineral);
        gasSlot.UpdateNum(gas);
    }


}
