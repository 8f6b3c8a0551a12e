/*
 * Fills the detail panel for one part from PartsConst and UserData. Init must run before Refresh
 * or a build-complete event, because UpdateUI reads _partConst and ud set there. While enabled, it
 * redraws when a build of its own part completes. With builds queued it shows tab 1 with the build
 * timer gauge; otherwise tab 0 shows the full build time.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIPartDetail : MonoBehaviour
{
    public TextMesh nameText;
    public SpriteRenderer itemImage;
    public TextMesh quantityText;
    public Text descText;
    public TextMesh effectText;
    public TextMesh buildTimeText;
    public TextMesh buildTimeShortText;
    public UITimeGauge timeGauge;
    public DCTab stateTab;
    public DCCostArrayUI buildCost;
    public TextMesh specOpText;
    public GameObject disassembleBtnObj;

    PartsConst _partConst;
    UserData ud;
    string _itemId;

    public void Init(string itemId)
    {
        _itemId = itemId;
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
        UpdateUI();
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
        // Disassembly is offered only while at least one of the item is owned.
        disassembleBtnObj.SetActive(quantity > 0);

        // The gauge reads this part's build timer record, from the same timer that
        // ButtonAct_BuildPart starts.
        if (ud.GetBuildCount(_partConst.id) > 0)
        {
            stateTab.TabSelect(1);
            buildTimeShortText.text = DCUtility.GetTimeString(_partConst.buildTime);

            BuildRecordData buildRec = TimerBuildRecord.GetTimerRecord(_itemId);
            timeGauge.InitWithBuildRecord(buildRec);
        }
        else
        {
            stateTab.TabSelect(0);
            buildTimeText.text = DCUtility.GetTimeStringStr(_partConst.buildTime);
        }
    }
}
