using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unlock view of a locked part in the parts tree (UIPartBuild state 2): the part, the tech level
/// it needs and, once it can be unlocked, the unlock cost. The unlock button itself calls
/// UIPartBuild.ButtonAct_UnlockItem.
/// </summary>
public class UIPartUnlock : MonoBehaviour
{
    public TextMesh nameText;
    public SpriteRenderer itemImage;
    public Text descText;
    public SpriteRenderer reqTechSpr;
    public TextMesh reqTechText;
    public DCCostArrayUI unlockCost;
    /// <summary>
    /// 0 can be unlocked (cost shown), 1 still locked.
    /// </summary>
    public DCTab stateTab;

    string _itemId;

    public void Init(string itemId)
    {
        _itemId = itemId;
        UpdateUI();
    }

    void UpdateUI()
    {
        UserData ud = DataClass.Instance.userData;
        PartsConst partsConst = ConstData<PartsConst>.dict[_itemId];

        nameText.text = Localization.Get(partsConst.partsName).ToUpper();
        // Locked parts are drawn in black as silhouettes.
        itemImage.sprite = partsConst.partsIconRsc.Load<Sprite>("parts");
        itemImage.color = Color.black;
        descText.text = string.Format("{0}\n\n<color=yellow>{1}</color>", Localization.Get(partsConst.partsDesc).ToUpper(), partsConst.GetPartsEffectString());

        // The required tech is looked up by the enum name of techType, so TechConst keys must
        // match those names.
        TechConst techConst;
        reqTechSpr.sprite = ConstData<TechConst>.dict.TryGetValue(partsConst.techType.ToString(), out techConst) ? techConst.techIconSprite : null;
        reqTechText.text = string.Format("LEVEL {0} REQUIRED", partsConst.unlockCond.GetReqLevel(partsConst.techType));

        // Unlock is offered only when its condition holds and the previous item in the chain is
        // unlocked.
        if (partsConst.unlockCond.IsUnlockable() && ud.IsPrevItemUnlocked(_itemId))
        {
            stateTab.TabSelect(0);
            unlockCost.Cost = partsConst.unlockCost;
        }
        else
        {
            stateTab.TabSelect(1);
            unlockCost.Clear();
        }
    }
}
