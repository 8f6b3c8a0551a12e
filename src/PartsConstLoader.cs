/*
 * Sorts the loaded part dictionary by id once, then splits that sorted list into the static lists
 * on PartsConst before the base completion runs.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Loads the parts and fills PartsConst.categoryList and the per-slot weapon/addon/thrust lists,
/// each in id order.
/// </summary>
public class PartsConstLoader : ConstDataLoader<PartsConst>
{
    public override void LoadComplete()
    {
        // With no dictionary the static lists are left as they were.
        if (ConstData<PartsConst>.dict != null)
        {
            List<PartsConst> sorted = ConstData<PartsConst>.dict.OrderBy(pair => pair.Key).Select(pair => pair.Value).ToList();

            // One list per index up to the highest categoryNum, gaps included: parts in categories
            // 1 and 3 give four lists, with 0 and 2 empty. No parts gives one empty list.
            int categoryCount = sorted.Count == 0 ? 1 : sorted.Max(p => p.categoryNum) + 1;
            PartsConst.categoryList = new List<PartsConst>[categoryCount];
            for (int i = 0; i < categoryCount; i++)
                PartsConst.categoryList[i] = sorted.Where(p => p.categoryNum == i).ToList();

            PartsConst.weaponList = sorted.Where(p => p.slotType == PartsSlotType.Weapon).ToList();
            PartsConst.addonList = sorted.Where(p => p.slotType == PartsSlotType.Addon).ToList();
            // Crew parts go into none of the three slot lists.
            PartsConst.thrustList = sorted.Where(p => p.slotType == PartsSlotType.Thruster).ToList();
        }

        base.LoadComplete();
    }
}
