/*
 * Fills a fixed set of crew slots from a crew list. Each slot within the list length shows that
 * crew's icon and the grade name of its first skill, and slots past the end are hidden. Init
 * stores the list and then refreshes; UpdateUI reads the stored list, so it needs Init to have run
 * first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GiftSlotCrew : MonoBehaviour {

    [Serializable]
    public struct CrewSlot
    {
        public UnityEngine.UI.Image crewImage;
        public UnityEngine.UI.Text crewGradeText;

        public void UpdateUI(CrewData crewData)
        {
            if (crewData != null)
            {
                crewImage.gameObject.SetActive(true);
                crewGradeText.gameObject.SetActive(true);
                // The icon is looked up in the crew constant table by crewId and loaded as a
                // sprite.
                crewImage.sprite = ConstData<CrewConst>.dict[crewData.crewId].crewIconRsc.Load<Sprite>();
                // Only skills[0] is read, so every crew passed in needs at least one skill.
                crewGradeText.text = string.Format("GRADE {0}", crewData.skills[0].GetGradeName());
            }
            else
            {
                crewImage.gameObject.SetActive(false);
                crewGradeText.gameObject.SetActive(false);
            }
        } 
    }

    public CrewSlot[] crewSlots;
    List<CrewData> _crewList;

    public void Init(List<CrewData> crewList)
    {
        _crewList = crewList;
        UpdateUI();
    }

    public void UpdateUI()
    {
        for (int i = 0; i < crewSlots.Length; i++)
        {
            // Crew beyond the slot count are not shown, and a null entry in the list hides its
            // slot.
            if (i < _crewList.Count)
            {
                crewSlots[i].UpdateUI(_crewList[i]);
            }
            else
            {
                crewSlots[i].UpdateUI(null);
            }
        }
    }
}
