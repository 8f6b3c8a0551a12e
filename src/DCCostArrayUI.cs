using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows a list of costs, one DCCostUI entry per cost. Entries beyond the list are hidden, and
/// missing entries are added as children, so any length can be shown.
/// </summary>
public class DCCostArrayUI : MonoBehaviour
{
    public List<DCCostUI> costUI = new List<DCCostUI>();

    private DCCost[] _cost = new DCCost[0];

    /// <summary>
    /// Reads back the array that was last set (never null), so the shown costs are the charged
    /// ones.
    /// </summary>
    public DCCost[] Cost
    {
        get { return _cost; }
        set
        {
            _cost = value ?? new DCCost[0];
            UpdateUI();
        }
    }

    /// <summary>
    /// Empties the list and hides every entry.
    /// </summary>
    public void Clear()
    {
        _cost = new DCCost[0];
        UpdateUI();
    }

    void UpdateUI()
    {
        if (costUI == null)
            costUI = new List<DCCostUI>();

        while (costUI.Count < _cost.Length)
        {
            GameObject obj = new GameObject("cost" + costUI.Count);
            obj.transform.SetParent(transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.layer = gameObject.layer;
            DCCostUI entry = obj.AddComponent<DCCostUI>();
            entry.amountText = obj.AddComponent<TextMesh>();
            costUI.Add(entry);
        }

        for (int i = 0; i < costUI.Count; i++)
        {
            if (costUI[i] == null)
                continue;

            if (i < _cost.Length)
            {
                costUI[i].gameObject.SetActive(true);
                costUI[i].Cost = _cost[i];
            }
            else
            {
                costUI[i].Cost = null;
                costUI[i].gameObject.SetActive(false);
            }
        }
    }
}
