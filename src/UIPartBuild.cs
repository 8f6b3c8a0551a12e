/*
 * Runs the part-building screen: a horizontally scrolled strip of category sections plus a
 * list/detail/unlock state. The state lives in static fields, so it outlives each opening and
 * UIPartBuildEntity can read it. Every frame, Update keeps the focus marks on their target and
 * loads or toggles each section by whether it overlaps the scroll window. It also selects the
 * category whose section lies nearest world x = 0. Selecting a part opens detail or unlock by
 * whether it is unlocked. The build, cancel, unlock and disassemble actions change UserData,
 * manage build timers and save.
 */
using System;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

public class UIPartBuild : MonoBehaviour
{
    /// <summary>
    /// One category section: xStart and xEnd bound it in world x, and menuAnchor receives its
    /// prefab. Being a struct, it keeps isLoaded only when changed through the array element, as
    /// Update does with partUI[i]. The copy in ButtonAct_TabSelect is only read.
    /// </summary>
    [Serializable]
    public struct PartUI
    {
        public bool isCenterOffset;
        public Transform xStart;
        public Transform xEnd;
        public string menuName;
        public Transform menuAnchor;

        [NonSerialized]
        public bool isLoaded;
        [NonSerialized]
        public GameObject instantedObj;

        /// <summary>
        /// The isLoaded guard stops a second instantiation. The prefab comes from "menu/partMenu/"
        /// plus menuName.
        /// </summary>
        public void LoadMenu()
        {
            if(isLoaded)
            {
                return;
            }

            GameObject obj = Resources.Load<GameObject>("menu/partMenu/" + menuName);
            instantedObj = menuAnchor.FillObject(obj).gameObject;
            isLoaded = true;
        }
        public void RefreshVisible(Transform scrollXStart, Transform scrollXEnd)
        {
            // The four checks together detect any overlap. Either window end lying inside the
            // section counts, and so does either section end inside the window. Example: window
            // 0..10 and section -5..20 is visible through the first check.
            bool visible = false;
            if(scrollXStart.position.x >= xStart.position.x)
            {
                if (scrollXStart.position.x <= xEnd.position.x)
                    visible = true;
            }
            if (scrollXEnd.position.x >= xStart.position.x)
            {
                if (scrollXEnd.position.x <= xEnd.position.x)
                    visible = true;
            }

            if (xStart.position.x >= scrollXStart.position.x)
            {
                if (xStart.position.x <= scrollXEnd.position.x)
                    visible = true;
            }
            if (xEnd.position.x >= scrollXStart.position.x)
            {
                if (xEnd.position.x <= scrollXEnd.position.x)
                    visible = true;
            }

            // Loaded sections are never unloaded, only deactivated. An unloaded section is loaded
            // the first time it becomes visible.
            if(isLoaded)
            {
                if (visible && !instantedObj.activeSelf)
                {
                    instantedObj.SetActive(true);
                }
                else if(!visible && instantedObj.activeSelf)
                {
                    instantedObj.SetActive(false);
                }
            }
            else
            {
                if(visible)
                {
                    LoadMenu();
                }
            }
        }
    }
    public static UIPartBuild Instance;

    /// <summary>
    /// These statics survive closing the screen: Open resets _stateNum to 0 but keeps _categoryNum.
    /// </summary>
    public static int _stateNum = 0; // 0 : list , 1 : detail , 2 : unlock
    public static string _selectedItemId = null;
    /// <summary>
    /// Set elsewhere and consumed by the matching UIPartBuildEntity on enable, which places the
    /// focus mark and clears it.
    /// </summary>
    public static string focusPartsId = null;
    public static int _categoryNum = 0;

    public Transform[] focusMarkObj;
    Transform _focusTarget;
    public DCTab stateTab;

    public UIPartDetail partsDetail;
    public UIPartUnlock partsUnlock;

    public Transform scrollXStart;
    public Transform scrollXEnd;
    public UnityEngine.UI.ScrollRect scroll;

    public Transform contentsAnchor;
    public PartUI[] partUI;

    public DCTab _categoryTab;

    /// <summary>
    /// typeNum must be 0 or 1: it shows that mark and hides the other, and Update then keeps both
    /// on focusTarget.
    /// </summary>
    public void SetFocusMark(int typeNum, Transform focusTarget)
    {
        focusMarkObj[typeNum].gameObject.SetActive(true);
        focusMarkObj[1 - typeNum].gameObject.SetActive(false);
        _focusTarget = focusTarget;
    }


    void Awake()
    {
        Instance = this;
    }


    public void Open()
    {
        // Both marks start hidden; the inertia is stopped before the jump so the scroll doesn't
        // drift off the restored category.
        focusMarkObj[0].gameObject.SetActive(false);
        focusMarkObj[1].gameObject.SetActive(false);
        scroll.velocity = Vector2.zero;
        ButtonAct_TabSelect(_categoryNum);
        _stateNum = 0;
        UpdateUI();
    }

    void UpdateUI()
    {
        _categoryTab.TabSelect(_categoryNum);
        stateTab.TabSelect(_stateNum);
        // State 0 opens nothing here; this method only opens the detail and unlock panels and
        // never closes them.
        if(_stateNum == 1)
        {
            partsDetail.Init(_selectedItemId);
            partsDetail.GetComponent<IMenu>().Open();
        }
        else if(_stateNum == 2)
        {
            partsUnlock.Init(_selectedItemId);
            partsUnlock.GetComponent<IMenu>().Open();
        }
    }

    public void SelectParts(string id)
    {
        _selectedItemId = id;
        if (DataClass.Instance.userData.unlockedItemList.Contains(id))
            _stateNum = 1;
        else
            _stateNum = 2;
        UpdateUI();
    }

    public void ButtonAct_CloseDetail()
    {
        _stateNum = 0;
        UpdateUI();
    }

    public void ButtonAct_DisassembelPart()
    {
        UserData ud = DataClass.Instance.userData;
        if (!ud.itemCountDict.ContainsKey(_selectedItemId) || ud.itemCountDict[_selectedItemId] <= 0)
            return;

        // The disassemble dialog lists half of each build cost, from GetSaleCost(0.5f), and
        // reports the choice to ActionDisassemle.
        PartsConst pc = ConstData<PartsConst>.dict[_selectedItemId];
        DCCost[] saleCosts = new DCCost[pc.buildCost.Length];
        for (int i = 0; i < saleCosts.Length; i++)
            saleCosts[i] = pc.buildCost[i].GetSaleCost(0.5f);
        
        MenuDialogueReward md = MenuProvider.Instance.InstanceMenu("MenuDialogueReward", "UIAnchor").GetComponent<MenuDialogueReward>();
        md.Init(Localization.Get("disassemble").ToUpper()+" \n"+Localization.Get("disassembleDesc"), Localization.Get("yes").ToUpper(), Localization.Get("no").ToUpper(), saleCosts, ActionDisassemle);
    }

    void ActionDisassemle(int selectNum)
    {
        // Only choice 0 confirms. The item count is checked again because the dialog runs
        // asynchronously after the first check.
        if (selectNum > 0)
            return;
        UserData ud = DataClass.Instance.userData;
        if (!ud.itemCountDict.ContainsKey(_selectedItemId) || ud.itemCountDict[_selectedItemId] <= 0)
            return;

        ud.itemCountDict[_selectedItemId]--;
        partsDetail.Refresh();
        DataClass.Instance.SaveUserData();
    }

    public void ButtonAct_BuildPart()
    {
        UserData ud = DataClass.Instance.userData;
        PartsConst pc = ConstData<PartsConst>.dict[_selectedItemId];
        // When ConsumeCost fails, the first short resource is reported through NotEnoughCredit.
        if (ud.ConsumeCost(pc.buildCost))
        {
            // Each successful build starts a timer that reports "BuildCompleteParts" and raises
            // buildCount, which entities and UIPartDetail read as "building".
            TimerBuildRecord.AddTimer(pc.id, pc.buildTime, "BuildCompleteParts");
            if (ud.buildCount.ContainsKey(pc.id))
                ud.buildCount[pc.id] += 1;
            else
                ud.buildCount[pc.id] = 1;
            partsDetail.Refresh();
            DCUtility.soundPopAtOrigin("build", false);
            DataClass.Instance.SaveUserData();
        }
        else
        {
            NotEnoughCredit.PopNotEnoughDlg(pc.buildCost);
        }
    }
    
    public void ButtonAct_CancelBuild()
    {
        UserData ud = DataClass.Instance.userData;
        PartsConst pc = ConstData<PartsConst>.dict[_selectedItemId];
        // Cancelling needs a queued build. It refunds the full build cost, lowers the count and
        // cancels the timer for this part.
        if (!ud.buildCount.ContainsKey(pc.id) || ud.buildCount[pc.id] == 0)
            return;
        ud.AddCost(pc.buildCost);
        ud.buildCount[pc.id]--;
        TimerBuildRecord.CancelTimer(pc.id);
        partsDetail.Refresh();
        DCUtility.soundPopAtOrigin("build", false);
        DataClass.Instance.SaveUserData();
    }

    public void ButtonAct_Skip()
    {
        MenuDialogueTimeSkip mds = MenuProvider.Instance.InstanceMenu("MenuDialogueTimeSkip", "UIAnchor").GetComponent<MenuDialogueTimeSkip>();
        mds.Init(TimerBuildRecord.GetTimerRecord(_selectedItemId));
    }

    public void ButtonAct_UnlockItem()
    {
        UserData ud = DataClass.Instance.userData;
        if (ud.ConsumeCost(ConstData<PartsConst>.dict[_selectedItemId].unlockCost))
        {
            // Guards against a duplicate entry. All child entities refresh afterwards, because
            // their unlockable state depends on IsPrevItemUnlocked.
            if (!ud.unlockedItemList.Contains(_selectedItemId))
            {
                ud.unlockedItemList.Add(_selectedItemId);
            }
            UIPartBuildEntity[] pbe = gameObject.GetComponentsInChildren<UIPartBuildEntity>();
            for (int i = 0; i < pbe.Length; i++)
                pbe[i].Refresh();
            _stateNum = 0;
            UpdateUI();
            DCUtility.soundPopAtOrigin("get", false);
            DataClass.Instance.SaveUserData();
        }
        else
        {
            NotEnoughCredit.PopNotEnoughDlg(ConstData<PartsConst>.dict[_selectedItemId].unlockCost);
        }
    }

    void BackEvent()
    {
        // Back first returns from detail or unlock to the list; only from the list does it send
        // BACK to the game FSM.
        if (_stateNum > 0)
        {
            _stateNum = 0;
            UpdateUI();
            return;
        }

        GameControl.Instance.currentFsm.SendEvent("BACK");
    }

    public void ButtonAct_TabSelect(int num)
    {
        _categoryNum = num;
        _categoryTab.TabSelect(num);
        scroll.velocity = Vector2.zero;      

        // Moves the content so the chosen section is centred in the scroll window. Example: window
        // centre at 0 and section centre at 300 shifts contentsAnchor left by 300. Otherwise its
        // start is placed 100 units past the window start. Positions are compared in the scroll's
        // local space.
        PartUI selPart = partUI[num];
        if (selPart.isCenterOffset)
        {
            float scrollCenter = scroll.transform.InverseTransformPoint((scrollXStart.position + scrollXEnd.position) / 2).x;
            float targetCenter = scroll.transform.InverseTransformPoint((selPart.xStart.position+ selPart.xEnd.position) / 2).x;
            contentsAnchor.localPosition -= new Vector3(targetCenter - scrollCenter, 0, 0);
        }
        else
        {
            float scrollStart = scroll.transform.InverseTransformPoint(scrollXStart.position).x;
            float targetStart = scroll.transform.InverseTransformPoint(selPart.xStart.position).x;
            
            contentsAnchor.localPosition -= new Vector3(targetStart - scrollStart-100, 0, 0);
        }
    }

    void Update()
    {
        if (_focusTarget != null)
        {
            for (int i = 0; i < focusMarkObj.Length; i++)
            {
                focusMarkObj[i].position = _focusTarget.position;
            }
        }
        for (int i = 0; i < partUI.Length; i++)
            partUI[i].RefreshVisible(scrollXStart, scrollXEnd);

        // Picks the section whose centre is nearest world x = 0, starting from a large bound.
        // Centres at -40, 15 and 200 give index 1. This overwrites _categoryNum every frame, so
        // the tab follows the scroll.
        int maxIdx = 0;
        float minAbsoluteScroll = 100000;
        for (int i = 0; i < partUI.Length; i++)
        {
            float pos = (partUI[i].xStart.position.x + partUI[i].xEnd.position.x) / 2;
            if (Mathf.Abs(pos) < minAbsoluteScroll)
            {
                maxIdx = i;
                minAbsoluteScroll = Mathf.Abs(pos);
            }
        }

        _categoryTab.TabSelect(maxIdx);
        _categoryNum = maxIdx;
    }
}
