/*
 * Shows the attack and evade boost counters in battle. On enable it subscribes to DataClass's
 * boost-item event and refreshes. Each BoostSlot hides itself at zero and restarts its particle
 * object when its number changes. The two slots share slotPos: side by side when both are shown,
 * and centred at the midpoint when only one is.
 */
using System;
using UnityEngine;

/// <summary>
/// In game ui inGameBoostSlotUI.cs.
/// </summary>
/// 전투 화면의 부스터 습들 매니징 스크립트
public class UIInGameBoostSlot : MonoBehaviour
{
    [Header("[0]- atk, [1]-evd")]
    public Vector3[] slotPos;

    private SpaceFleetDataManager fleetInstance;
    [Header("공격력 부스트 표시")]
    public BoostSlot atkBoostSlot;
    [Header("회피력 부스트 표시")]
    public BoostSlot evadeBoostSlot;

    [Serializable]
    public struct BoostSlot
    {
        public GameObject anchor;
        public TextMesh boostNumText;
        [Header("부스트 획득 효과")]
        public GameObject boostPtcObj;

        /// <summary>
        /// The number last shown. The slots are struct fields of this component, and UpdateUI is
        /// called on those fields directly, so this value persists between calls.
        /// </summary>
        int oldValue;
        public bool UpdateUI(int num)
        {
            if (num == 0)
            {
                oldValue = num;
                anchor.SetActive(false);
                return false;
            }

            if (oldValue != num)
            {
                // Switching off then on restarts the pickup effect.
                boostPtcObj.SetActive(false);
                boostPtcObj.SetActive(true);
            }

            anchor.SetActive(true);
            boostNumText.text = string.Format("+{0}", num);

            oldValue = num;
            return true;
        }

    }

    void OnEnable()
    {
        // Before the battle starts or without a fleet, nothing is subscribed and fleetInstance
        // stays null.
        if (!StartFlag.isStart || GameData.playerFleet == null)
            return;

        this.fleetInstance = GameData.playerFleet.GetComponent<SpaceFleetDataManager>();

        DataClass.Instance.OnPlayerFleetGetBoostItem.OnAction += UpdateUI;
        UpdateUI();
    }
    void OnDisable()
    {
        if (!StartFlag.isStart)
            return;

        DataClass.Instance.OnPlayerFleetGetBoostItem.OnAction -= UpdateUI;
    }

    void UpdateUI()
    {
        // Without a fleet both slots are hidden.
        if (this.fleetInstance == null)
        {
            atkBoostSlot.UpdateUI(0);
            evadeBoostSlot.UpdateUI(0);
            return;
        }

        bool atkSlotOpen = atkBoostSlot.UpdateUI(GameData.bonusAtk);
        // With isAdvancedCloaking, 100 is taken off the evade bonus. Example: 130 shows +30, and
        // 100 hides the slot.
        bool evdSlotOpen = evadeBoostSlot.UpdateUI(fleetInstance.isAdvancedCloaking ? GameData.bonusEvade - 100 : GameData.bonusEvade);

        //두개 포지션 변경
        if (atkSlotOpen && evdSlotOpen)
        {
            atkBoostSlot.anchor.transform.localPosition = slotPos[0];
            evadeBoostSlot.anchor.transform.localPosition = slotPos[1];
        }
        else
        {
            if (atkSlotOpen)
                atkBoostSlot.anchor.transform.localPosition = Vector3.Lerp(slotPos[0], slotPos[1], 0.5f);
            if (evdSlotOpen)
                evadeBoostSlot.anchor.transform.localPosition = Vector3.Lerp(slotPos[0], slotPos[1], 0.5f);
        }
    }

}
