/*
 * Shows part rewards across a fixed set of slots. Each part id, up to the slot count, gets its
 * icon, its localized name and a shared count, and the remaining slots are hidden. Init stores the
 * id list and that single count, then refreshes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GiftSlotParts : MonoBehaviour {

    [Serializable]
    public struct PartsSlot
    {
        public GameObject anchor;
        public UnityEngine.UI.Image partImg;
        public UnityEngine.UI.Text numText;
        public UnityEngine.UI.Text nameText;

        public void UpdateUI(string partId, int num)
        {
            // A null or empty id hides the slot, which is how UpdateUI clears the slots past the
            // list end.
            if (string.IsNullOrEmpty(partId))
            {
                anchor.SetActive(false);
            }
            else
            {
                anchor.SetActive(true);
                partImg.sprite = ConstData<PartsConst>.dict[partId].partsIconRsc.Load<Sprite>();
                numText.text = "x" + num;
                nameText.text = Localization.Get(ConstData<PartsConst>.dict[partId].partsName);
            }
        }
    }

    public PartsSlot[] partsSlot;
    List<string> _partsString;
    /// <summary>
    /// The same count is shown on every visible slot. For example, ids [a, b] with 2 show x2 on
    /// both slots.
    /// </summary>
    int _partsNum;

    public void Init(List<string> partsString, int partsNum)
    {
        _partsString = partsString;
        _partsNum = partsNum;
        UpdateUI();
    }

    void UpdateUI()
    {
        for (int i = 0; i < partsSlot.Length; i++)
        {
            // Ids beyond the number of slots are not shown.
            if (i < _partsString.Count)
            {
                partsSlot[i].UpdateUI(_partsString[i], _partsNum);
            }
            else
            {
                partsSlot[i].UpdateUI(null, 0);
            }
        }
    }
}
