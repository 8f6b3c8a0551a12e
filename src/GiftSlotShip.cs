/*
 * Shows a ship reward. It loads the ship's prefab from resources under an anchor, scales it by the
 * prefab's own normalising factor and moves it to the UI layer. It then fills the text fields with
 * the ship's localized default name, its slot counts and its base stats, all taken from the ship's
 * constant-table entry.
 */
using UnityEngine;

public class GiftSlotShip : MonoBehaviour {

    public Transform shipAnchor;

    public UnityEngine.UI.Text shipNameText;
    public UnityEngine.UI.Text weaponText;
    public UnityEngine.UI.Text addonText;
    public UnityEngine.UI.Text crewText;
    public UnityEngine.UI.Text thrustText;
    public UnityEngine.UI.Text atkText;
    public UnityEngine.UI.Text defText;
    public UnityEngine.UI.Text evadeText;
    public UnityEngine.UI.Text supplyText;

    public void Init(StarShipData shipData)
    {
        StarShipConst c = ConstData<StarShipConst>.dict[shipData.shipId];

        // 오브젝트 셋
        Transform shipObj = shipAnchor.FillObjectFromResource(c.shipPrefabRsc.path, false);
        // The scale comes from the SizeNormal component on the loaded object, so every ship prefab
        // used here needs one.
        shipObj.localScale = Vector3.one * shipObj.GetComponent<SizeNormal>().normalSize;
        shipObj.SetLayerRrecursively("UI");

        shipNameText.text = Localization.Get(ConstData<StarShipConst>.dict[shipData.shipId].shipDefaultName);
        // Every number shown comes from the constant entry c; shipData supplies only the id used
        // to find it.
        weaponText.text = c.slotNumWeapon.ToString();
        addonText.text = c.slotNumAddon.ToString();
        crewText.text = c.slotNumCrew.ToString();
        thrustText.text = c.slotNumThruster.ToString();
        atkText.text = c.atk.ToString();
        defText.text = c.def.ToString();
        evadeText.text = c.evade.ToString();
        supplyText.text = c.reqSupply.ToString();    
    }
}
