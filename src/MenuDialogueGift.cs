/*
 * A gift dialog that switches a tab to one of five reward views: credits, crew, blueprint, parts
 * or ship. It hands the reward data to the matching slot component. An optional callback from
 * InitCallback runs when the dialog is disabled and is then cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuDialogueGift : MonoBehaviour {

    public DCTab giftTab;
    public TextMesh contentsText; 
    public GiftSlotCredit creditSlot;
    public GiftSlotCrew crewSlot;
    public GiftSlotBluePrint bPrintSlot;
    public GiftSlotParts partsSlot;
    public GiftSlotShip shipSlot;

    System.Action _callback = null;

    public void InitCallback(System.Action callback)
    {
        _callback = callback;
    }

    void OnDisable()
    {
        // Because the callback runs on disable, it fires however the dialog goes away. Clearing it
        // afterwards stops a second disable from running it again.
        if (_callback != null)
        {
            _callback();
        }
        _callback = null;
    }

    public void InitCredit(int gem, int mineral, int gas)
    {
        contentsText.gameObject.SetActive(true);
        giftTab.TabSelect(0);
        creditSlot.Reward(gem, mineral, gas);
    }

    public void InitCrew(List<CrewData> crewList)
    {
        contentsText.gameObject.SetActive(true);
        giftTab.TabSelect(1);
        crewSlot.Init(crewList);
    }

    public void InitBlueprint(int type, int num)
    {
        contentsText.gameObject.SetActive(true);
        giftTab.TabSelect(2);
        bPrintSlot.UpdateBlueprint(type, num);
    }

    public void InitParts(List<string> partsId, int partsNum)
    {
        contentsText.gameObject.SetActive(true);
        giftTab.TabSelect(3);
        partsSlot.Init(partsId, partsNum);
    }

    public void InitShip(StarShipData shipData)
    {
        // The ship view is the only one that hides the content text; every other Init shows it.
        contentsText.gameObject.SetActive(false);
        giftTab.TabSelect(4);
        shipSlot.Init(shipData);
    }


    public void ButtonAct_Close()
    {
        // Closing goes through MenuProvider rather than deactivating the object directly, and the
        // callback runs from OnDisable.
        MenuProvider.Instance.DestroyMenu(transform);
    }
}
