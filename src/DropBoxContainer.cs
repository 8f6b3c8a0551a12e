using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dropped item box ("item-bigBox" in the item pool), left by an enemy ship the player destroys
/// or by a fortress the player hacks. InitItemBox rolls what is in it: each StarShipDropItem is in
/// the box with its dropRate in percent, raised by GameData.currentDropRate, in an amount between
/// minAmount and maxAmount. The player fleet takes the box by coming within pickUpRange: mineral,
/// gas and gems go to the player, Exp to the battle's player experience, Atk/Def/Evade to the
/// battle bonuses, Repair heals the fleet by that percent; each item is listed in UIGetItemList.
/// A box that rolls nothing goes back to the pool at once.
/// </summary>
public class DropBoxContainer : MonoBehaviour
{
    public float pickUpRange = 100f;

    private List<StarShipDropItem> items = new List<StarShipDropItem>();
    private List<int> amounts = new List<int>();

    private bool isFilled;

    void OnEnable()
    {
        // A pooled box is empty until its next InitItemBox.
        isFilled = false;
        items.Clear();
        amounts.Clear();
    }

    public void InitItemBox(List<StarShipDropItem> dropItems)
    {
        items.Clear();
        amounts.Clear();

        float rateScale = GameData.currentDropRate > 0f ? GameData.currentDropRate : 1f;
        if (dropItems != null)
        {
            for (int i = 0; i < dropItems.Count; i++)
            {
                StarShipDropItem item = dropItems[i];
                if (item == null || Random.Range(0f, 100f) >= item.dropRate * rateScale)
                    continue;

                // Random.Range(int, int) excludes the upper bound, so maxAmount is made reachable.
                int amount = Random.Range(item.minAmount, Mathf.Max(item.minAmount, item.maxAmount) + 1);
                if (amount <= 0)
                    continue;

                items.Add(item);
                amounts.Add(amount);
            }
        }

        if (items.Count == 0)
        {
            PoolManagerUtility.Despawn("item", transform);
            return;
        }
        isFilled = true;
    }

    void Update()
    {
        if (!isFilled || GameData.playerFleet == null)
            return;
        if ((GameData.playerFleet.position - transform.position).sqrMagnitude > pickUpRange * pickUpRange)
            return;

        isFilled = false;
        for (int i = 0; i < items.Count; i++)
        {
            TakeItem(items[i].itemType, amounts[i]);
        }
        PoolManagerUtility.Despawn("item", transform);
    }

    void TakeItem(ItemBoxType type, int amount)
    {
        UserData userData = DataClass.Instance != null ? DataClass.Instance.userData : null;
        bool isBoost = false;

        switch (type)
        {
            case ItemBoxType.Mineral:
                if (userData != null) userData.AddCost(new DCCost(DCCostType.Mineral, amount));
                break;
            case ItemBoxType.Gas:
                if (userData != null) userData.AddCost(new DCCost(DCCostType.Gas, amount));
                break;
            case ItemBoxType.Gem:
                if (userData != null) userData.AddCost(new DCCost(DCCostType.Gem, amount));
                break;
            case ItemBoxType.Exp:
                BattleReport.earnExp += amount;
                break;
            case ItemBoxType.Atk:
                GameData.bonusAtk += amount;
                isBoost = true;
                break;
            case ItemBoxType.Def:
                GameData.bonusDef += amount;
                isBoost = true;
                break;
            case ItemBoxType.Evade:
                GameData.bonusEvade += amount;
                isBoost = true;
                break;
            case ItemBoxType.Repair:
                SpaceFleetDataManager fleet = GameData.playerFleet.GetComponent<SpaceFleetDataManager>();
                if (fleet != null) fleet.RepairAllByItem(amount);
                break;
        }

        if (isBoost && DataClass.Instance != null)
            DataClass.Instance.OnPlayerFleetGetBoostItem.doAction();

        if (UIGetItemList.Instance != null && UIGetItemList.Instance.isActiveAndEnabled)
            UIGetItemList.Instance.PlayerTakeItem(type, amount);
    }
}
