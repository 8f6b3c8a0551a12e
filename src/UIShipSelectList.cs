/*
 * Lists the player's own ships for the hangar screen, grouped by tech type or fleet as
 * UIShipHangarFilter selects, using pooled slots in a scroll view. The static _selectNum follows
 * UIShipHangarAdv: page changes map its index to a slot, and clicking a slot writes
 * UIShipHangarAdv._selectNum and calls RefreshPage. Each re-mark also publishes the chosen ship's
 * UID to UIShipAssignList._selectedShipUID. Retirement and filter changes regroup the ships, while
 * upgrade or repair starts only redraw them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System;

public class UIShipSelectList : MonoBehaviour
{
    /// <summary>
    /// Each list is a snapshot built by UpdateListCollect and stays as it is until that runs again.
    /// </summary>
    struct ListCollect
    {
        public List<StarShipData> laserList;
        public List<StarShipData> missileList;
        public List<StarShipData> pulseList;
        public List<StarShipData> defenseList;
        public List<StarShipData> specialList;

        public List<StarShipData> fleet1List;
        public List<StarShipData> fleet2List;
        public List<StarShipData> fleet3List;
    }

    ListCollect listcollect;

    public Transform listTopPoint; //限制列表最高點
    public Transform listBottomPoint;

    public GameObject shipListSlotSrc;
    public List<ShipListSlotUI> shipListSlot;
    public List<GameObject> shipListSlotObj;
    public List<Transform> shipListSlotTrans;

    public ScrollRect scroll;
    public Transform contentsAnchor;
    const float columnSize = 125;

    List<StarShipData> _shipList;
    /// <summary>
    /// Within this class it is written only in OnPageChange.
    /// </summary>
    public static int _selectNum; //-1為沒有
    public float offset = 10;

    void OnEnable()
    {
        UpdateListCollect();

        // With the slot lists emptied below, UpdateUI instantiates a fresh slot for every ship.
        contentsAnchor.Clear();

        if (shipListSlot == null)
            shipListSlot = new List<ShipListSlotUI>();
        shipListSlot.Clear();
        if(shipListSlotObj==null)
             shipListSlotObj = new List<GameObject>();
        shipListSlotObj.Clear();

        if (shipListSlotTrans == null)
            shipListSlotTrans = new List<Transform>();
        shipListSlotTrans.Clear();

        // The list is drawn and synced to the current hangar page before any event is subscribed.
        UpdateUI();
        OnPageChange();

        UIShipHangarAdv.onPageChange.OnAction += OnPageChange;
        DataClass.Instance.OnShipRetirement.OnAction += OnShipRetirement;
        DataClass.Instance.OnShipUpgradeStart.OnAction += OnShipStateChange;
        UIShipHangarFilter.OnFilterChange.OnAction += OnFilterChange;
        DataClass.Instance.OnShipRepairStart.OnAction += OnShipStateChange;
    }

    void OnDisable()
    {
        UIShipHangarAdv.onPageChange.OnAction -= OnPageChange;
        DataClass.Instance.OnShipRetirement.OnAction -= OnShipRetirement;
        DataClass.Instance.OnShipUpgradeStart.OnAction -= OnShipStateChange;
        UIShipHangarFilter.OnFilterChange.OnAction -= OnFilterChange;
        DataClass.Instance.OnShipRepairStart.OnAction -= OnShipStateChange;
    }

    void UpdateListCollect()
    {
        List<StarShipData> list = DataClass.Instance.userData.shipList;

        // Each tech list is ordered by shipId and matched through the ship definition's techType.
        // A ship joins a fleet list when its formationPos for that fleet (index 0, 1 or 2) is not
        // IntVector2.noPoint, so one ship can appear in several fleet lists.
        listcollect.laserList = list
            .OrderBy(pair => pair.shipId)
            .Where(pair => ConstData<StarShipConst>.dict[pair.shipId].techType == TechType.TechLaser).ToList();

        listcollect.missileList = list.OrderBy(pair => pair.shipId)
            .Where(pair => ConstData<StarShipConst>.dict[pair.shipId].techType == TechType.TechMissile).ToList();

        listcollect.pulseList = list.OrderBy(pair => pair.shipId)
            .Where(pair => ConstData<StarShipConst>.dict[pair.shipId].techType == TechType.TechPulse).ToList();

        listcollect.defenseList = list.OrderBy(pair => pair.shipId)
            .Where(pair => ConstData<StarShipConst>.dict[pair.shipId].techType == TechType.TechDefense).ToList();

        listcollect.specialList = list.OrderBy(pair => pair.shipId)
            .Where(pair => ConstData<StarShipConst>.dict[pair.shipId].techType == TechType.TechSpecial).ToList();

        listcollect.fleet1List = list.OrderBy(pair => pair.shipId)
            .Where(pair => pair.formationPos[0] != IntVector2.noPoint).ToList();

        listcollect.fleet2List = list.OrderBy(pair => pair.shipId)
            .Where(pair => pair.formationPos[1] != IntVector2.noPoint).ToList();

        listcollect.fleet3List = list.OrderBy(pair => pair.shipId)
            .Where(pair => pair.formationPos[2] != IntVector2.noPoint).ToList();

    }

    void OnFilterChange(int num)
    {
        UpdateListCollect();

        UpdateUI();
        OnPageChange();
        // This repeats the mark that OnPageChange sets. It still runs when OnPageChange returned
        // early on an empty list, so the assign list's UID is refreshed even then.
        UpdateSelectMark();
    }

    List<StarShipData> GetFilteredList()
    {
        switch (UIShipHangarFilter._filterNum)
        {
            case 1:
                return listcollect.fleet1List;
            case 2:
                return listcollect.fleet2List;
            case 3:
                return listcollect.fleet3List;
            case 4:
                return listcollect.laserList;
            case 5:
                return listcollect.missileList;
            case 6:
                return listcollect.pulseList;
            case 7:
                return listcollect.defenseList;
            case 8:
                return listcollect.specialList;
            default:
                // Filter 0 and any value outside 1 to 8 give the live user list in its stored
                // order, not a snapshot.
                return DataClass.Instance.userData.shipList;
        }
    }

    void OnPageChange()
    {
        int id = -1;
        List<StarShipData> list = GetFilteredList();
        // On an empty list the previous _selectNum is kept.
        if (list.Count == 0)
            return;

        // UIShipHangarAdv._selectNum indexes the filtered list directly. The UID search then gives
        // the first entry with the same UID.
        StarShipData currentShip = list[UIShipHangarAdv._selectNum];
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].shipUId == currentShip.shipUId)
            {
                id = i;
                break;
            }
        }

        _selectNum = id;

        UpdateSelectMark();
    }

    void OnShipRetirement()
    {
        UpdateListCollect();

        UpdateUI();
        OnPageChange();
    }

    /// <summary>
    /// Upgrade and repair starts leave the grouping as is, so the snapshots are reused and only the
    /// slots are redrawn.
    /// </summary>
    void OnShipStateChange(string id)
    {
        UpdateUI();
        OnPageChange();
    }

    void OnBuildComplete(string id)
    {
        UpdateUI();
        UpdateSelectMark();
    }

    void UpdateUI()
    {
        _shipList = GetFilteredList();

        // The pool only grows; surplus slots are deactivated in the loop below.
        int amount = _shipList.Count - shipListSlot.Count;
        for (int i = 0; i < amount; i++)
        {
            GameObject newSlot = Instantiate(shipListSlotSrc);
            newSlot.transform.SetParentAndReset(contentsAnchor, true, true, true);
            shipListSlot.Add(newSlot.GetComponent<ShipListSlotUI>());
            shipListSlotObj.Add(newSlot.gameObject);
            shipListSlotTrans.Add(newSlot.transform);
        }


        for (int i = 0; i < shipListSlot.Count; i++)
        {
            if (i < _shipList.Count)
            {
                shipListSlotObj[i].SetActive(true);
                (shipListSlot[i].transform as RectTransform).anchoredPosition = new Vector2(0, (i + 0.5f) * columnSize);
                shipListSlot[i].Init(_shipList[i].shipUId, false);
            }
            else
            {
                shipListSlotObj[i].gameObject.SetActive(false);
            }
        }

        (contentsAnchor as RectTransform).sizeDelta = new Vector2((contentsAnchor as RectTransform).sizeDelta.x,
            _shipList.Count * columnSize);
    }

    void UpdateSelectMark()
    {
        List<StarShipData> list = GetFilteredList();
        // A null UID tells the assign list that nothing is selected.
        if (_selectNum < 0 || _selectNum >= list.Count)
            UIShipAssignList._selectedShipUID = null;
        else
            UIShipAssignList._selectedShipUID = GetFilteredList()[_selectNum].shipUId;

        for (int i = 0; i < shipListSlot.Count; i++)
        {
            shipListSlot[i].SetSelectMark(i == _selectNum);
        }

        if (_selectNum >= 0 && _selectNum < shipListSlot.Count)
        {
            float topY = base.transform.InverseTransformPoint(listTopPoint.position).y;
            float btmY = base.transform.InverseTransformPoint(listBottomPoint.position).y;
            float slotPosY = base.transform.InverseTransformPoint(shipListSlot[_selectNum].transform.position).y;

            // A slot above topY moves the content down by the overshoot plus 62: slotPosY 350
            // against topY 300 shifts it by -112. A slot below btmY moves it up in the same way.
            if (slotPosY > topY)
            {
                scroll.velocity = Vector3.zero;
                contentsAnchor.localPosition = new Vector3(contentsAnchor.localPosition.x, contentsAnchor.localPosition.y + topY - slotPosY - 62f, 0);
            }
            else if (slotPosY < btmY)
            {
                scroll.velocity = Vector3.zero;
                contentsAnchor.localPosition = new Vector3(contentsAnchor.localPosition.x, contentsAnchor.localPosition.y + btmY - slotPosY + 62f, 0);
            }
        }
    }

    void SelectSlot(ShipListSlotUI slot)
    {
        if (string.IsNullOrEmpty(slot._shipUID))
            return;

        List<StarShipData> list = GetFilteredList();
        // Only UIShipHangarAdv is updated here. The mark in this list moves once a page change
        // reaches OnPageChange.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].shipUId == slot._shipUID)
            {
                UIShipHangarAdv._selectNum = i;
                UIShipHangarAdv.Instance.RefreshPage();
                break;
            }
        }
    }

    void Update()
    {
        if (_shipList == null || _shipList.Count == 0)
            return;
        if (shipListSlot == null || shipListSlot.Count == 0)
            return;

        //如果超出界限可視範圍 就關掉
        const float Offset = 7;
        // The loop covers the list count, relying on UpdateUI having built that many slots. Slots
        // more than 7 units outside the top or bottom limit are deactivated, and those back inside
        // are reactivated.
        for(int i=0;i< _shipList.Count;i++)
        {
            if (shipListSlotTrans[i].position.y > listTopPoint.position.y + Offset || shipListSlotTrans[i].position.y < listBottomPoint.position.y - Offset)
            {
                if (shipListSlotObj[i].activeSelf)
                    shipListSlotObj[i].SetActive(false);
            }

            if (shipListSlotTrans[i].position.y <= listTopPoint.position.y + Offset)
            {
                if (shipListSlotTrans[i].position.y >= listBottomPoint.position.y - Offset)
                {
                    if (!shipListSlotObj[i].activeSelf)
                        shipListSlotObj[i].SetActive(true);
                }
            }
        }
    }
}
