/*
 * Holds the editable settings of one starship type, from costs and unlock rules to combat stats
 * and slot counts, as an asset made through the StarShip create menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName="StarShip/Create Starship Const")]
public class StarShipConstSO : ScriptableObject {
    public StarShipType shipType;
    public DCResourceObject shipPrefabRsc;
    public string shipDefaultName;
    public string shipDesc;
    public DCCost unlockCost;
    public DCCost buildCost;
    public int upgradeStep;
    public UnlockCondition unlockCond;
    public float atk;
    public float def;
    public float spin;
    public float fullHp;
    public float evade;
    public int slotNumCrew;
    public int slotNumWeapon;
    public int slotNumAddon;
    public int slotNumThruster;
    public int reqSupply;
}
