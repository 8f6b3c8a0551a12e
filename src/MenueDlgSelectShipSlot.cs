/*
 * Fills one ship slot of MenuDialogueSelectShip from the StarShipConst entry for shipId and
 * forwards its button press to that dialog. On each enable, UpdateUI writes the ship's name and
 * stats and starts an async load of its model into the first child of shipAnchor. Every frame,
 * Update shifts that child sideways by the slot's x position relative to the dialog's leftPoint,
 * to fake perspective.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenueDlgSelectShipSlot : MonoBehaviour
{
    [Header("--선택 다이얼로그 UI--")]
    public MenuDialogueSelectShip selectShipUI;

    [Header("--함선 아이디--")]
    public string shipId;

    [Header("--함선 이름--")]
    public Text shipNameText;

    [Header("--속석 텍스트--")]
    public Text weaponText;
    public Text addonText;
    public Text crewText;
    public Text thrustText;
    public Text atkText;
    public Text deftext;
    public Text evadeText;
    public Text supplyText;

    [Header("--함선 브리뷰 앵커--")]
    public Transform shipAnchor;

    [Header("--함선 선택여부 마커--")]
    public GameObject selectedMarkerObj;

    private float xPos;


    private void OnEnable()
    {
        UpdateUI();
    }

    public void UpdateUI()
    {
        //속성 설정.
        StarShipConst ssConst = ConstData<StarShipConst>.dict[shipId];
        // shipId must be a key in the StarShipConst dictionary; a missing key throws before any
        // text is set.
        shipNameText.text = Localization.Get(ssConst.shipDefaultName);

        weaponText.text = ssConst.slotNumWeapon.ToString();
        addonText.text = ssConst.slotNumAddon.ToString();
        crewText.text = ssConst.slotNumCrew.ToString();
        thrustText.text = ssConst.slotNumThruster.ToString();
        atkText.text = ssConst.atk.ToString();
        deftext.text = ssConst.def.ToString();
        evadeText.text = ssConst.evade.ToString();
        supplyText.text = ssConst.reqSupply.ToString();

        //모델 설정.
        ssConst.shipPrefabRsc.LoadAsync(LoadObj);
    }

    private void Update()
    {
        //원근 효과 설정.
        xPos = Mathf.Abs(selectShipUI.leftPoint.position.x);
        // This is the slot's x divided by the left point's distance from 0. For example, a
        // leftPoint x of -4 and an anchor x of 2 give 0.5, which moves the model to x = -0.5 *
        // persFector. A left point at x 0 gives no shift.
        float rotAmplifier = (xPos == 0.0f)? 0.0f : shipAnchor.position.x / xPos;
        // shipAnchor needs at least one child, both here and in LoadObj.
        Vector3 shipPos = shipAnchor.GetChild(0).localPosition;
        shipPos.x = (-rotAmplifier) * (selectShipUI.persFector);
        shipAnchor.GetChild(0).localPosition = shipPos;
    }

    private void LoadObj(string path, Object obj)
    {
        // Any exception thrown while placing the loaded model is caught and ignored, and the slot
        // keeps whatever state it had.
        try
        {
            Transform shipTs = shipAnchor.GetChild(0);
            // The loaded prefab is passed to FillObject on the first child, and the returned
            // Transform is moved to the UI layer and resized by SizeNormal.
            Transform realShip = shipTs.FillObject(obj as GameObject);
            realShip.SetLayerRrecursively("UI");
            realShip.GetComponent<SizeNormal>().SetNormalSize();
        }
        catch
        {
          
        }
    }

    public void UpdateSelectMark(bool isSelected)
    {
        selectedMarkerObj.SetActive(isSelected);
    }

    public void ButtonAct_Select()
    {
        selectShipUI.ButtonAct_SelectShip(shipId);
    }
}
