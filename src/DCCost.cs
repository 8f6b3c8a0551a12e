/*
 * Represents prices as lists of typed amounts and combines them. Add merges two lists by type, Sub
 * subtracts one list from a copy of another, and the ratio overload scales both sides first. Each
 * returns a fresh array of new DCCost objects and leaves its inputs unchanged. DCDoubleCost keeps
 * a double amount as text, and DCLevIncrease pairs a level with an amount.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DCCost
{
    public DCCostType type;
    public int amount;

    public DCCost()
    {
        type = DCCostType.free;
        amount = 0;
    }

    public DCCost(DCCostType cType, int amt = 0)
    {
        type = cType;
        amount = amt;
    }

    /// <summary>
    /// Walks c1 and then c2 as one sequence. The first entry of each type is copied into the
    /// result, and later entries of that type are summed into the copy, so [A 5] plus [A 3, B 2]
    /// gives [A 8, B 2].
    /// </summary>
    public static DCCost[] Add(DCCost[] c1, DCCost[] c2)
    {
        List<DCCost> list = new List<DCCost>();

        for (int i = 0; i < c1.Length + c2.Length; ++i)
        {
            DCCost c = (i < c1.Length) ? c1[i] : c2[i - c1.Length];

            bool typeFound = false;
            for (int k = 0; k < list.Count; ++k)
            {
                if (list[k].type == c.type)
                {
                    typeFound = true;
                    list[k].amount += c.amount;
                    break;
                }
            }

            if (typeFound == false)
            {
                list.Add(new DCCost(c.type, c.amount));
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Types in c2 that are absent from c1 are ignored, and results may go negative. Only entries
    /// that reach exactly zero are dropped, so [A 5, B 2] minus [B 2] gives [A 5].
    /// </summary>
    public static DCCost[] Sub(DCCost[] c1, DCCost[] c2)
    {
        List<DCCost> list = new List<DCCost>();

        for (int i = 0; i < c1.Length; ++i)
        {
            list.Add(new DCCost(c1[i].type, c1[i].amount));
        }

        for (int i = 0; i < c2.Length; ++i)
        {
            for (int k = 0; k < list.Count; ++k)
            {
                if (list[k].type == c2[i].type)
                {
                    list[k].amount -= c2[i].amount;
                    break;
                }
            }
        }


        // Iterating backwards stops RemoveAt from shifting entries that have not been checked yet.
        for (int i = list.Count - 1; i >= 0; --i)
        {
            if (list[i].amount == 0)
            {
                list.RemoveAt(i);
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Each amount is rounded up after scaling, on both sides: [A 10] at 0.5 minus [A 3] at 0.5 is
    /// 5 minus ceil(1.5) = 2, which leaves [A 3].
    /// </summary>
    public static DCCost[] Sub(DCCost[] c1, float saleRatio1, DCCost[] c2, float saleRatio2)
    {
        List<DCCost> list = new List<DCCost>();

        for (int i = 0; i < c1.Length; ++i)
        {
            list.Add(new DCCost(c1[i].type, Mathf.CeilToInt(c1[i].amount * saleRatio1)));
        }

        for (int i = 0; i < c2.Length; ++i)
        {
            for (int k = 0; k < list.Count; ++k)
            {
                if (list[k].type == c2[i].type)
                {
                    list[k].amount -= Mathf.CeilToInt(c2[i].amount * saleRatio2);
                    break;
                }
            }
        }


        for (int i = list.Count - 1; i >= 0; --i)
        {
            if (list[i].amount == 0)
            {
                list.RemoveAt(i);
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Keeps the fraction 1 - p of the amount, rounded up, so amount 10 with p 0.25 gives ceil(7.5)
    /// = 8.
    /// </summary>
    public DCCost GetSaleCost(float p)
    {
        return new DCCost(type, Mathf.CeilToInt((float)amount * (1f - p)));
    }


    /// <summary>
    /// Only free and notAvailable map to text; every other type yields an empty string.
    /// </summary>
    public string ToString(string prefix = "", string postfix = "")
    {
        switch (type)
        {
            case DCCostType.free:
                return "Free";
            case DCCostType.notAvailable:
                return "Not available";
            default:
                return string.Empty;
        }
    }

    public string ToString(int limitCost, string prefix = "", string postfix = "")
    {
        switch (type)
        {
            case DCCostType.free:
                return "Free";
            case DCCostType.notAvailable:
                return "Not available";
            default:
                return string.Empty;
        }
    }
}


[System.Serializable]
public class DCDoubleCost
{
    public DCCostType type;
    public string amountS;

    public double addBase;
    public double powBase;
    public double maxAmount;

    public DCDoubleCost(DCCostType cType, double amt = 0)
    {
        type = cType;
        amountS = amt.ToString();
    }

    /// <summary>
    /// Parses amountS on every read, so a string that double.Parse rejects reads as 0 and logs a
    /// message. Both directions use the current culture's number format.
    /// </summary>
    public double Amount
    {
        get
        {
            double ret = 0;
            try
            {
                ret = double.Parse(amountS);
            }
            catch
            {
                Debug.Log("string is not double type");
            }

            return ret;
        }

        set
        {
            amountS = value.ToString();
        }
    }

}



[System.Serializable]
public class DCLevIncrease
{
    public int lev;
    public float amount;
    public DCLevIncrease()
    {
    }

}
