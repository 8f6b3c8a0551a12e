/*
 * Lists ship definitions for the build screen under the filter chosen in UIShipBuildFilter, with
 * one pooled slot per entry in a scroll view. Selection stays in step with UIShipBuildAdv both
 * ways. Its page changes are mapped to a slot index here, and picking a slot writes
 * UIShipBuildAdv._selectNum and calls RefreshPage. While enabled, tech, filter and page events
 * rebuild or re-mark the list. Update hides slots that move outside the band between listTopPoint
 * and listBottomPoint.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System;

public class UIShipBuildList : MonoBehaviour
{
    struct ListCollect
    {
        public List<StarShipConst> canBuildList;
        public List<StarShipConst> lockedList;
    }

    /// <summary>
    /// Set in Awake, so other code reaches whichever instance woke last.
    /// </summary>
    public static UIShipBuildList Instance;
    ListCollect listcollect;

    public Transform listTopPoint; //限制列表最高點
    public Transform listBottomPoint;

    public GameObject shipListSlotSrc;
    public List<ShipBuildSlotUI> shipListSlot;
    public List<GameObject> shipListSlotObj;
    public List<Transform> shipListSlotTrans;

    public ScrollRect scroll;
    public Transform contentsAnchor;
    const float columnSize = 125;

    public int _selectNum;
    StarShipConst _currentShipConst;
    List<StarShipConst> _shipList;

    private void Awake()
    {
        Instance = this;
    }

    void UpdateListCollect()
    {
        List<StarShipConst> list = ConstData<StarShipConst>.list;

        // The buildable list holds only root ships, cheapest first by the amount of their first
        // build cost entry. The locked list holds ships whose unlock state is negative, ordered by
        // id.
        listcollect.canBuildList = list
            .OrderBy(pair => pair.buildCost[0].amount)
            .Where(pair => pair.IsRootShip()).ToList();

        listcollect.lockedList = list
            .OrderBy(pair => pair.id)
            .Where(pair => pair.GetShipUnlockState() < 0).ToList();
    }

    void OnEnable()
    {
        UpdateListCollect();
        

        // With the slot lists emptied below, the next UpdateUI instantiates a fresh slot for every
        // entry.
        contentsAnchor.Clear();

        if (shipListSlot == null)
            shipListSlot = new List<ShipBuildSlotUI>();
        shipListSlot.Clear();
        if (shipListSlotObj == null)
            shipListSlotObj = new List<GameObject>();
        shipListSlotObj.Clear();

        if (shipListSlotTrans == null)
            shipListSlotTrans = new List<Transform>();
        shipListSlotTrans.Clear();

        // Selection starts empty and is filled from UIShipBuildAdv by the OnPageChange call at the
        // end.
        _currentShipConst = null;
        _selectNum = -1;

        UpdateUI();

        // Each subscription here is removed in OnDisable, so handlers do not stack across enables.
        UIShipBuildAdv.onPageChange.OnAction += OnPageChange;
        DataClass.Instance.OnTechUpdate.OnAction += UpdateUI;
        UIShipBuildFilter.OnFilterChange.OnAction += OnFilterChange;
        DataClass.Instance.OnShipUnlockComplete.OnAction += OnShipUnlock;

        OnPageChange();
    }

    void OnDisable()
    {
        UIShipBuildAdv.onPageChange.OnAction -= OnPageChange;
        DataClass.Instance.OnTechUpdate.OnAction -= UpdateUI;
        UIShipBuildFilter.OnFilterChange.OnAction -= OnFilterChange;
        DataClass.Instance.OnShipUnlockComplete.OnAction -= OnShipUnlock;
    }

    void OnShipUnlock(string id)
    {
    }

    void OnFilterChange(int num)
    {
        UpdateListCollect();

        // A filter change clears the selection before rebuilding, then reads it back from
        // UIShipBuildAdv.
        _currentShipConst = null;
        _selectNum = -1;
        UpdateUI();
        OnPageChange();
    }

    void OnPageChange()
    {
        List<StarShipConst> list = GetFilteredList();
        // UIShipBuildAdv._selectNum is used as an index into the filtered list. The loop then
        // turns it into the index of the first entry with the same id.
        StarShipConst currentShip = list[UIShipBuildAdv._selectNum];

        int id = -1;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].id == currentShip.id)
            {
                id = i;
                break;
            }
        }

        _selectNum = id;

        UpdateSelectMark();
    }

    List<StarShipConst> GetFilteredList()
    {
        // Filter 1 gives the collected locked list and filter 2 the full definition list. Filters
        // 3 to 7 give shared static lists, and 0 or any other value gives the buildable list.
        switch (UIShipBuildFilter._filterNum)
        {
            case 1:
                return listcollect.lockedList;
            case 2:
                return ConstData<StarShipConst>.list;
            case 3:
                return StarShipConst.laserList;
            case 4:
                return StarShipConst.missileList;
            case 5:
                return StarShipConst.pulseList;
            case 6:
                return StarShipConst.defenseList;
            case 7:
                return StarShipConst.specialList;
            default:
                return listcollect.canBuildList;
        }
    }

    void UpdateUI()
    {
        UserData userData = DataClass.Instance.userData;
        _shipList = GetFilteredList();

        // The pool only grows: when the list shrinks, the extra slots stay and are deactivated
        // below.
        int amount = _shipList.Count - shipListSlot.Count;
        for (int i = 0; i < amount; i++)
        {
            GameObject newSlot = Instantiate(shipListSlotSrc);
            newSlot.transform.SetParentAndReset(contentsAnchor, true, true, true);
            shipListSlot.Add(newSlot.GetComponent<ShipBuildSlotUI>());
            shipListSlotObj.Add(newSlot.gameObject);
            shipListSlotTrans.Add(newSlot.transform);
        }


        for (int i = 0; i < shipListSlot.Count; i++)
        {
            if (i < _shipList.Count)
            {
                shipListSlot[i].gameObject.SetActive(true);
                (shipListSlot[i].transform as RectTransform).anchoredPosition = new Vector2(0, (i + 0.5f) * columnSize);
                shipListSlot[i].Init(_shipList[i].id, false);
            }
            else
            {
                shipListSlot[i].gameObject.SetActive(false);
            }
        }

        (contentsAnchor as RectTransform).sizeDelta = new Vector2((contentsAnchor as RectTransform).sizeDelta.x,
            _shipList.Count * columnSize);
    }

    void UpdateSelectMark()
    {
        for (int i = 0; i < shipListSlot.Count; i++)
        {
            shipListSlot[i].SetSelectMark(i == _selectNum);
        }

        // Positions are compared in this object's local space. A selected slot above the top limit
        // or below the bottom one is scrolled back with a 62-unit margin: topY 300 and slotPosY
        // 350 move the content by 300 - 350 - 62 = -112.
        if (_selectNum >= 0 && _selectNum < shipListSlot.Count)
        {
            float topY = base.transform.InverseTransformPoint(listTopPoint.position).y;
            float btmY = base.transform.InverseTransformPoint(listBottomPoint.position).y;
            float slotPosY = base.transform.InverseTransformPoint(shipListSlot[_selectNum].transform.position).y;

            if (slotPosY > topY)
            {
                // Zeroing velocity keeps scroll inertia from carrying the content past the jump.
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

    public void SelectBuildSlotById(string id)
    {
        if (string.IsNullOrEmpty(id))
            return;

        List<StarShipConst> list = GetFilteredList();
        // Only slots that currently back list entries are searched. If no slot has the id,
        // _selectNum keeps its previous value.
        for (int i = 0; i < shipListSlot.Count && i < list.Count; i++)
        {
            if (shipListSlot[i]._shipID == id)
            {
                _selectNum = i;
                break;
            }
        }

        UpdateSelectMark();
        if (_selectNum < 0 || _selectNum >= list.Count)
            return;
        StarShipConst currentShip = list[_selectNum];

        // The index handed to UIShipBuildAdv is the ship's position in the full definition list,
        // falling back to 0 when it is absent.
        int ii = 0;
        for (int i = 0; i < ConstData<StarShipConst>.list.Count; i++)
        {
            if (ConstData<StarShipConst>.list[i].id == currentShip.id)
            {
                ii = i;
                break;
            }
        }
        UIShipBuildAdv._selectNum = ii;
        UIShipBuildAdv.Instance.RefreshPage();
    }

    void SelectBuildSlot(ShipBuildSlotUI slot)
    {
        if (string.IsNullOrEmpty(slot._shipID))
            return;

        for (int i = 0; i < shipListSlot.Count; i++)
        {
            if (shipListSlot[i] == slot)
            {
                _selectNum = i;
                break;
            }
        }

        UpdateSelectMark();
        // Unlike SelectBuildSlotById, the slot index is passed on unchanged.
        UIShipBuildAdv._selectNum = _selectNum;
        UIShipBuildAdv.Instance.RefreshPage();
    }

    void Update()
    {
        // Culling needs both a list and a built pool.
        if (_shipList == null || _shipList.Count == 0)
            return;
        if (shipListSlot == null || shipListSlot.Count == 0)
            return;

        //如果超出界限可視範圍 就關掉
        const float Offset = 7;
        // Loops over the list count, relying on UpdateUI having made at least that many slots.
        // Pooled slots past the count hold no entry and are left alone.
        for (int i = 0; i < _shipList.Count; i++)
        {
            // Seven world units of slack apply: slots beyond it are deactivated, and those back
            // inside are reactivated.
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
