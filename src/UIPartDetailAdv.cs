using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Part detail panel of the hangar (the twin of UIPartDetail). Init(itemId) shows a part from the
/// list, with its stock and builds; Init(itemId, ship, slotType, slotIndex) shows the part fitted
/// in that slot of the ship, which can then be disassembled from the ship. Build, cancel and skip
/// buttons call UIPartsListSub, which refreshes this panel.
/// </summary>
public class UIPartDetailAdv : MonoBehaviour
{
    public TextMesh nameText;
    public SpriteRenderer itemImage;
    public TextMesh quantityText;
    public Text descText;
    public TextMesh effectText;
    public TextMesh buildTimeText;
    public TextMesh buildTimeShortText;
    public UITimeGauge timeGauge;
    /// <summary>
    /// 0 no build running, 1 a build running.
    /// </summary>
    public DCTab stateTab;
    public DCCostArrayUI buildCost;
    public GameObject disassembleBtnObj;
    /// <summary>
    /// Shown when the part is the one fitted in a ship slot.
    /// </summary>
    public GameObject equippedMarkObj;

    PartsConst _partConst;
    UserData ud;
    string _itemId;

    StarShipData _shipData;
    PartsSlotType _slotType;
    int _slotIndex = -1;

    public void Init(string itemId)
    {
        Init(itemId, null, PartsSlotType.All, -1);
    }

    public void Init(string itemId, StarShipData shipData, PartsSlotType slotType, int slotIndex)
    {
        _itemId = itemId;
        _shipData = shipData;
        _slotType = slotType;
        _slotIndex = slotIndex;
        ud = DataClass.Instance.userData;
        _partConst = ConstData<PartsConst>.dict[itemId];
        UpdateUI();
    }

    void OnEnable()
    {
        DataClass.Instance.OnPartsBuildComplete.OnAction += OnPartsBuildComplete;
    }

    void OnDisable()
    {
        DataClass.Instance.OnPartsBuildComplete.OnAction -= OnPartsBuildComplete;
    }

    void OnPartsBuildComplete(string partsID)
    {
        if (partsID == _itemId)
            UpdateUI();
    }

    public void Refresh()
    {
        if (_partConst != null)
            UpdateUI();
    }

    bool IsFitted
    {
        get { return _shipData != null && _slotIndex >= 0; }
    }

    void UpdateUI()
    {
        int quantity = ud.GetItemCount(_partConst.id);
        nameText.text = Localization.Get(_partConst.partsName).ToUpper();
        quantityText.text = quantity.ToString();
        descText.text = Localization.Get(_partConst.partsDesc).ToUpper();
        effectText.text = string.Format("{0}({1})", _partConst.GetPartsEffectString(), _partConst.GetPartsEffectString2());
        buildCost.Cost = _partConst.buildCost;
        itemImage.sprite = _partConst.partsIconRsc.Load<Sprite>("parts");

        if (equippedMarkObj != null)
            equippedMarkObj.SetActive(IsFitted);

        // A fitted part can always be taken apart; a listed one only while there is stock.
        disassembleBtnObj.SetActive(IsFitted || quantity > 0);

        // While a build is running, the timer gauge is shown; otherwise the full build time is
        // shown.
        if (ud.GetBuildCount(_partConst.id) > 0)
        {
            stateTab.TabSelect(1);
            buildTimeShortText.text = DCUtility.GetTimeString(_partConst.buildTime);

            BuildRecordData buildRec = TimerBuildRecord.GetTimerRecord(_itemId);
            if (buildRec != null)
                timeGauge.InitWithBuildRecord(buildRec);
        }
        else
        {
            stateTab.TabSelect(0);
            buildTimeText.text = DCUtility.GetTimeStringStr(_partConst.buildTime);
        }
    }

    /// <summary>
    /// Asks first, then takes the part apart: the fitted one out of its ship slot, or one from
    /// stock. Either way nothing is refunded.
    /// </summary>
    public void ButtonAct_Disassemble()
    {
        MenuDialogue dialogue = MenuProvider.Instance.InstanceMenu("MenuDialogue", "UIAnchor").GetComponent<MenuDialogue>();
        dialogue.Init(Localization.Get("disassemble").ToUpper(), Localization.Get("yes").ToUpper(), Localization.Get("no").ToUpper(), Action_Disassemble);
    }

    void Action_Disassemble(int selectNum)
    {
        // Choice 0 is "yes".
        if (selectNum != 0)
            return;

        if (IsFitted)
        {
            UIPartsListSub.Instance.ActionDisassemblePart(_shipData, _slotType, _slotIndex);
            // The slot is empty now, so the panel goes on as a plain list view of the part.
            _shipData = null;
            _slotIndex = -1;
        }
        else
        {
            UIPartsListSub.Instance.ActionDisassemblePart();
        }

        UIShipHangarAdv._isChange = true;
        UpdateUI();
    }
}
