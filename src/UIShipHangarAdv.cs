/*
 * Drives the ship hangar screen: a rotating carousel of the player's ships, a stats and slot panel
 * for the selected ship, and the modes for fitting parts and crew. UpdateListCollect sorts the
 * ships into filter lists, and GetFilteredList picks one of them by the current filter and also
 * resets the drag limits. OnPageChange reuses four ship slot objects as the selection moves and
 * updates the description panels. Static fields hold the current ship, slot type, mode number and
 * stat baselines, and the nested display structs read them. Edits set _isChange, and OnDisable
 * saves user data when it is set.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class UIShipHangarAdv : MonoBehaviour
{
  /// <summary>
  /// Cached filter results. Each list is rebuilt from the user's ship list by UpdateListCollect,
  /// and GetFilteredList returns one of them by reference.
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

  /// <summary>
  /// Rebuilds every filter list as a new list, sorted by shipId. The tech lists use the ship's
  /// techType from the constant table, so every shipId must have an entry there. The fleet lists
  /// keep ships whose formationPos slot 0, 1 or 2 is not noPoint, so a ship can appear in several
  /// fleets.
  /// </summary>
  void UpdateListCollect()
  {
    List<StarShipData> sourceList = DataClass.Instance.userData.shipList;
    listcollect.laserList = sourceList.OrderBy(pair => pair.shipId).Where(pair => ConstData<StarShipConst>.dict[pair.shipId].techType == TechType.TechLaser).ToList();
    listcollect.missileList = sourceList.OrderBy(pair => pair.shipId).Where(pair => ConstData<StarShipConst>.dict[pair.shipId].techType == TechType.TechMissile).ToList();
    listcollect.pulseList = sourceList.OrderBy(pair => pair.shipId).Where(pair => ConstData<StarShipConst>.dict[pair.shipId].techType == TechType.TechPulse).ToList();
    listcollect.defenseList = sourceList.OrderBy(pair => pair.shipId).Where(pair => ConstData<StarShipConst>.dict[pair.shipId].techType == TechType.TechDefense).ToList();
    listcollect.specialList = sourceList.OrderBy(pair => pair.shipId).Where(pair => ConstData<StarShipConst>.dict[pair.shipId].techType == TechType.TechSpecial).ToList();
    listcollect.fleet1List = sourceList.OrderBy(pair => pair.shipId).Where(pair=> pair.formationPos[0] != IntVector2.noPoint).ToList();
    listcollect.fleet2List = sourceList.OrderBy(pair => pair.shipId).Where(pair => pair.formationPos[1] != IntVector2.noPoint).ToList();
    listcollect.fleet3List = sourceList.OrderBy(pair => pair.shipId).Where(pair => pair.formationPos[2] != IntVector2.noPoint).ToList();
  }

  /// <summary>
  /// Filter 1 to 3 picks a fleet, 4 to 8 picks a tech type, and any other value returns the user's
  /// unsorted ship list itself. Each call also sets the carousel drag range. For example, 4 ships
  /// with snapAngle 20 give minAngle -5 and maxAngle 3 × 20 + 5 = 65, so the last page sits just
  /// inside the limit.
  /// </summary>
  List<StarShipData> GetFilteredList()
  {
    List<StarShipData> viewList;
    switch (UIShipHangarFilter._filterNum)
    {
      case 1:
        viewList = listcollect.fleet1List;
        break;
      case 2:
        viewList = listcollect.fleet2List;
        break;
      case 3:
        viewList = listcollect.fleet3List;
        break;
      case 4:
        viewList = listcollect.laserList;
        break;
      case 5:
        viewList = listcollect.missileList;
        break;
      case 6:
        viewList = listcollect.pulseList;
        break;
      case 7:
        viewList = listcollect.defenseList;
        break;
      case 8:
        viewList = listcollect.specialList;
        break;
      default:
        viewList = DataClass.Instance.userData.shipList;
        break;
    }
    dragControl.minAngle = -5;
    if (viewList.Count == 0)
      dragControl.maxAngle = 5;
    else
      dragControl.maxAngle = (viewList.Count - 1) * dragControl.snapAngle + 5;
    return viewList;
  }

  /// <summary>
  /// Mode number read across the screen. 0 is normal browsing, 1 and 3 go with the parts list, 2
  /// and 4 go with the crew list, and 5 or more is handled by the last branch of StateChange.
  /// </summary>
  public static int _stateNum = 0;
  /// <summary>
  /// Index of the selected ship within the filtered list, not within the full ship list.
  /// </summary>
  public static int _selectNum = 0;

  public static UIShipHangarAdv Instance;
  public static DCAction onPageChange = new DCAction();

  /// <summary>
  /// Ship shown in the centre slot. OnPageChange sets it, and the nested display structs read it,
  /// so they must only run after a ship has been selected.
  /// </summary>
  public static StarShipData _currentShipData;
  public static PartsSlotType _currentSlotType;
  /// <summary>
  /// Id of the part or crew picked in a full slot. Changing it while the mode is above 0 refreshes
  /// the assign panel through OnCurrentSelectItemIdChange.
  /// </summary>
  public static DCString _currentSelectItemId = new DCString();
  /// <summary>
  /// Set by any edit to ships, parts or crew. OnDisable saves user data only when it is set.
  /// </summary>
  public static bool _isChange = false;

  public DragToObjectRotSnap dragControl;
  public UIPartsListSub partsListSub;
  public UICrewListSub crewListSub;
  public UIPartDetailAdv partDetailUI;
  public UICrewDetailAdv crewDetailUI;

  public TextMesh shipLevelText;
  public UnityEngine.UI.Text shipNameText;
  public TextMesh shipDescText;

  public DCTab upgradeBtnTab;
  public Transform tipBtnTrans;

  public SpriteRenderer usedBluePrintSpr;
  public Sprite[] blueprintSpr;

  public DCTab dragControlTab;
  public GameObject buttonRetirement;

  HangarRot hangarRot;

  /// <summary>
  /// Shows attack, defence and evade for the current ship, each with the change from the baseline
  /// taken when the ship was selected.
  /// </summary>
  [System.Serializable]
  public struct MainPropDisplay
  {
    public TextMesh atkText;
    public TextMesh defText;
    public TextMesh evadeText;
    public TextMesh supplyText;

    /// <summary>
    /// The static originalAtk, originalDef and originalEvade are the baseline, so any fitting done
    /// since selection shows as a delta. For example, a baseline of 12 and a current 14.5 give
    /// "14.5" followed by a lime "(+2.5)". Equal values add no suffix. The numbers turn red at 50
    /// hull HP or less.
    /// </summary>
    public void UpdateUI()
    {
      float atk = _currentShipData.GetTotalUIAtk();
      float def = _currentShipData.GetTotalUIDef();
      float evade = _currentShipData.GetTotalUIEvade();
      StarShipConst shipConst = ConstData<StarShipConst>.dict[_currentShipData.shipId];
      evadeText.color = evadeText.color = defText.color = atkText.color = _currentShipData.currentHullHp <= 50 ? Color.red : Color.white;
      atkText.text = atk.ToString("0.#");
      if (originalAtk < atk)
        atkText.text += string.Format("<color=lime>(+{0:0.#})</color>", (atk - originalAtk));
      else if (originalAtk > atk)
        atkText.text += string.Format("<color=red>(-{0:0.#})</color>", (originalAtk - atk));
      defText.text = def.ToString("0.#");
      if (originalDef < def)
        defText.text += string.Format("<color=lime>(+{0:0.#})</color>", (def - originalDef));
      else if (originalDef > def)
        defText.text += string.Format("<color=red>(-{0:0.#})</color>", (originalDef - def));
      evadeText.text = evade.ToString("0.#");
      if (originalEvade < evade)
        evadeText.text += string.Format("<color=lime>(+{0:0.#})</color>", (evade - originalEvade));
      else if (originalEvade > evade)
        evadeText.text += string.Format("<color=red>(-{0:0.#})</color>", (originalEvade - evade));
      supplyText.text = shipConst.reqSupply.ToString();
    }
  }

  /// <summary>
  /// Compact slot strip shown in normal mode, with a "+n" marker when the ship has more slots of a
  /// kind than the strip can show.
  /// </summary>
  [System.Serializable]
  public struct SlotSimplePropDisplay
  {
    public UIShipPartsSlot[] weaponSlots;
    public UIShipPartsSlot[] addonSlots;
    public UIShipPartsSlot[] crewSlots;
    public UIShipPartsSlot[] thruterSlots;

    public GameObject weaponSlotExtraMarkObj;
    public GameObject addonSlotExtraMarkObj;
    public GameObject crewSlotExtraMarkObj;
    public GameObject thrusterSlotExtraMarkObj;

    public TextMesh weaponExtraNumText;
    public TextMesh addonExtraNumText;
    public TextMesh crewExtraNumText;
    public TextMesh thrusterExtraNumText;


    /// <summary>
    /// Each loop skips empty entries, so fitted items pack to the left. Once the fitted items run
    /// out, a slot gets string.Empty while i is still below the list length (a free slot) and null
    /// beyond it (no slot). Example: weapons ["", "A", "", "B"] with 3 slots give A, B, then an
    /// empty slot. Init receives the display position i, not the data index.
    /// </summary>
    public void UpdateUI()
    {
      int index = 0;

      for (int i = 0; i < weaponSlots.Length; i++)
      {
        while (index < _currentShipData.weaponList.Count && string.IsNullOrEmpty(_currentShipData.weaponList[index]))
          index++;
        weaponSlots[i].Init(index < _currentShipData.weaponList.Count ? _currentShipData.weaponList[index] : (i < _currentShipData.weaponList.Count ? string.Empty : null), i);
        index++;
      }
      index = 0;
      for (int i = 0; i < addonSlots.Length; i++)
      {
        while (index < _currentShipData.addonList.Count && string.IsNullOrEmpty(_currentShipData.addonList[index]))
          index++;
        addonSlots[i].Init(index < _currentShipData.addonList.Count ? _currentShipData.addonList[index] : (i < _currentShipData.addonList.Count ? string.Empty : null), i);
        index++;
      }
      index = 0;
      for (int i = 0; i < crewSlots.Length; i++)
      {
        while (index < _currentShipData.crewList.Count && string.IsNullOrEmpty(_currentShipData.crewList[index]))
          index++;
        crewSlots[i].Init(index < _currentShipData.crewList.Count ? _currentShipData.crewList[index] : (i < _currentShipData.crewList.Count ? string.Empty : null), i);
        index++;
      }
      index = 0;
      for (int i = 0; i < thruterSlots.Length; i++)
      {
        while (index < _currentShipData.thrusterList.Count && string.IsNullOrEmpty(_currentShipData.thrusterList[index]))
          index++;
        thruterSlots[i].Init(index < _currentShipData.thrusterList.Count ? _currentShipData.thrusterList[index] : (i < _currentShipData.thrusterList.Count ? string.Empty : null), i);
        index++;
      }

      // The "+n" text is always written, but its marker object is shown only when the list is
      // longer than the slot array.
      weaponSlotExtraMarkObj.SetActive(_currentShipData.weaponList.Count > weaponSlots.Length);
      weaponExtraNumText.text = string.Format("+{0}", (_currentShipData.weaponList.Count - weaponSlots.Length));

      addonSlotExtraMarkObj.SetActive(_currentShipData.addonList.Count > addonSlots.Length);
      addonExtraNumText.text = string.Format("+{0}", (_currentShipData.addonList.Count - addonSlots.Length));

      crewSlotExtraMarkObj.SetActive(_currentShipData.crewList.Count > crewSlots.Length);
      crewExtraNumText.text = string.Format("+{0}", (_currentShipData.crewList.Count - crewSlots.Length));

      thrusterSlotExtraMarkObj.SetActive(_currentShipData.thrusterList.Count > thruterSlots.Length);
      thrusterExtraNumText.text = string.Format("+{0}", (_currentShipData.thrusterList.Count - thruterSlots.Length));
    }
  }

  /// <summary>
  /// Full slot layout used in the assign modes. All slots of one type are shown at their raw list
  /// indexes, at positions chosen per slot type.
  /// </summary>
  [System.Serializable]
  public struct SlotFullPropDisplay
  {
    [System.Serializable]
    public class ListVector
    {
      /// <summary>
      /// Local positions for the slots of one layout. The list must hold at least as many entries
      /// as the slots array.
      /// </summary>
      public List<Vector3> index;
      public ListVector()
      {
        index = new List<Vector3>();
      }
    }
    public List<ListVector> slotPos;

    public UIShipPartsSlot[] slots;
    public SpriteRenderer slotTypeSpr;
    /// <summary>
    /// Addon uses layout 0 and Crew uses layout 1. Weapon and every other type use the ship's own
    /// weaponSlotPosType or thrustSlotPosType as the layout index. Unlike the compact strip, empty
    /// entries are not skipped, so slot i always matches list index i, and that index goes back
    /// into Assign, Switch and Detach.
    /// </summary>
    public void UpdateUI()
    {
      StarShipConst shipConst = ConstData<StarShipConst>.dict[_currentShipData.shipId];
      ListVector posList = slotPos[_currentSlotType == PartsSlotType.Addon ? 0 : (_currentSlotType == PartsSlotType.Crew ? 1 : (_currentSlotType == PartsSlotType.Weapon ? shipConst.weaponSlotPosType : shipConst.thrustSlotPosType))];

      // The icon is looked up by name: "Prop" followed by the slot type's enum name.
      slotTypeSpr.sprite = SpriteProvider.GetSprite("Prop" + _currentSlotType.ToString());


      List<string> currentSlotList = _currentShipData.GetSlotList(_currentSlotType);
      for (int i = 0; i < slots.Length; i++)
      {
        slots[i].partsType = _currentSlotType;
        slots[i].Init(i < currentSlotList.Count ? currentSlotList[i] : null, i);
        slots[i].transform.localPosition = posList.index[i];
      }
    }
  }


  /// <summary>
  /// Row of skill icons, centred by using one position set for an even count and another for an odd
  /// count.
  /// </summary>
  [System.Serializable]
  public struct SkillIconDisplay
  {
    [System.Serializable]
    public class ListVector
    {
      public List<Vector3> index;
      public ListVector()
      {
        index = new List<Vector3>();
      }
    }



    private StarShipData _shipData;
    public int iconInterval;
    public Transform appendMarkObj;
    public Transform removeMarkObj;
    public SpriteRenderer[] skillIcon;
    public ListVector evenPos;
    public ListVector oddPos;
    /// <summary>
    /// The first n positions of the chosen set are sorted by x, so icon i appears i-th from the
    /// left. The set must have a position for every icon shown. Icons below the ship's standard
    /// skill count are green, those below markIndex are cyan, and the rest are yellow.
    /// </summary>
    public void UpdateUI()
    {
      int markIndex;
      List<Sprite> skillIconList = _currentShipData.GetSkillIconList(out markIndex);
      var searchItemPos = skillIconList.Count % 2 == 0 ? evenPos : oddPos;
      List<Vector3> vecList = new List<Vector3>();
      for (int i = 0; i < skillIconList.Count; i++)
      {
        if (i < searchItemPos.index.Count)
          vecList.Add(searchItemPos.index[i]);
      }
      vecList = vecList.OrderBy(pair => pair.x).ToList();
      float marginX = skillIconList.Count == 0 ? 0 : -(skillIconList.Count - 1) * iconInterval / 2;


      int appendIndex = -1;
      int removeIndex = -1;

      for (int i = 0; i < skillIcon.Length; i++)
      {
        if (i < skillIconList.Count)
        {
          skillIcon[i].sprite = skillIconList[i];
          skillIcon[i].color = (i < ConstData<StarShipConst>.dict[_currentShipData.shipId].standardSkillIcons.Length) ? (Color.green) : (i < markIndex ? Color.cyan : Color.yellow);
          skillIcon[i].gameObject.SetActive(true);
          skillIcon[i].transform.localPosition = vecList[i];
          marginX += iconInterval;
        }
        else
        {
          skillIcon[i].gameObject.SetActive(false);
        }
      }
      // The append and remove marks are shown only when their index is 0 or more. Otherwise they
      // are hidden and parked on the first icon's position.
      appendMarkObj.gameObject.SetActive(appendIndex >= 0);
      appendMarkObj.localPosition = skillIcon[appendIndex >= 0 ? appendIndex : 0].transform.localPosition;

      removeMarkObj.gameObject.SetActive(removeIndex >= 0);
      removeMarkObj.localPosition = skillIcon[removeIndex >= 0 ? removeIndex : 0].transform.localPosition;

    }
  }

  void Awake()
  {
    Instance = this;
  }

  /// <summary>
  /// Setting oldPage to -1 makes the next OnPageChange refill the three visible slots instead of
  /// rotating them. Use this whenever the filtered list changes.
  /// </summary>
  public void Reinit()
  {
    UpdateListCollect();
    oldPage = -1;
    Init();
    UpdateUI();
  }

  /// <summary>
  /// Caches the user data that the assign and detach methods use. With an empty filtered list it
  /// resets the selection to 0, switches the info tab to 1 and hides every ship slot. UpdateUI then
  /// returns early because there is no ship to show.
  /// </summary>
  public void Init()
  {
    UpdateListCollect();
    ud = DataClass.Instance.userData;
    dlgTab.TabSelect(0);
    var viewList = GetFilteredList();

    if (viewList.Count == 0)
    {
      _selectNum = 0;
      dragControl.MoveToPage(0, true);
      infoTab.TabSelect(1);
      for (int i = 0; i < shipSlotList.Count; i++)
      {
        shipSlotList[i].gameObject.SetActive(false);
      }
    }
    else
    {
      infoTab.TabSelect(0);
    }
  }

  /// <summary>
  /// UI anchors that StateChange tweens between the browsing and assign layouts.
  /// </summary>
  public Transform wheelCircleAnchor;
  public RectTransform infoAnchor;
  public RectTransform skillDisplayAnchor;
  public RectTransform propAnchor;
  public UIShipHangarAdv.SlotSimplePropDisplay slotSimpleProp;
  public UIShipHangarAdv.SlotFullPropDisplay slotFullProp;
  public UIShipHangarAdv.SkillIconDisplay skillProp;
  public MainPropDisplay mainProp;
  public DCTab dlgTab;
  public DCTab infoTab;
  public DCTab modeTab;
  public DCTab slotTab;

  /// <summary>
  /// Four reused ship slots. Index 0 is the previous ship, 1 the centre (selected) ship, 2 the next
  /// ship, and 3 a spare. OnPageChange reorders this list, so the indexes always refer to roles,
  /// not to fixed objects.
  /// </summary>
  public List<UIShipHangarSlot> shipSlotList;

  UserData ud;
  /// <summary>
  /// Page shown at the last OnPageChange. -1 forces a full refill of the slots.
  /// </summary>
  int oldPage = -1;

  /// <summary>
  /// _isChange is cleared before the null check, so each visit to the screen starts without pending
  /// changes. Build complete, build confirm and upgrade confirm all share one handler.
  /// </summary>
  void OnEnable()
  {
    _isChange = false;
    if (DataClass.Instance == null)
      return;

    hangarRot = GetComponent<HangarRot>();

    UpdateListCollect();
    partDetailUI.gameObject.SetActive(false);
    dragControl.OnPageChange.OnAction += OnPageChange;
    DataClass.Instance.OnShipBuildComplete.OnAction += OnShipUpgradeConfirm;
    DataClass.Instance.OnShipBuildConfirm.OnAction += OnShipUpgradeConfirm;
    _currentSelectItemId.OnValChange += OnCurrentSelectItemIdChange;
    DataClass.Instance.OnShipUpgradeStart.OnAction += OnShipStateChange;
    DataClass.Instance.OnShipUpgradeComplete.OnAction += OnShipStateChange;
    DataClass.Instance.OnShipUpgradeConfirm.OnAction += OnShipUpgradeConfirm;
    DataClass.Instance.OnShipRepairStart.OnAction += OnShipStateChange;
    DataClass.Instance.OnShipRepairComplete.OnAction += OnShipStateChange;
    DataClass.Instance.OnShipDecoChange.OnAction += OnShipStateChange;
    UIShipHangarFilter.OnFilterChange.OnAction += OnFilterChange;
  }

  /// <summary>
  /// The filtered list is fetched again only to see whether any ship is shown. If one is, the mode
  /// returns to 0 and oldPage is reset so the next visit redraws from scratch. Every handler added
  /// in OnEnable is removed here before the save.
  /// </summary>
  void OnDisable()
  {
    if (DataClass.Instance == null)
      return;

    ud = DataClass.Instance.userData;

    var viewList = GetFilteredList();
    if (viewList.Count > 0)
    {
      _stateNum = 0;
      shipSlotList[1].RefreshUI();
      oldPage = -1;
    }

    dragControl.OnPageChange.OnAction -= OnPageChange;
    DataClass.Instance.OnShipBuildComplete.OnAction -= OnShipUpgradeConfirm;
    DataClass.Instance.OnShipBuildConfirm.OnAction -= OnShipUpgradeConfirm;
    _currentSelectItemId.OnValChange -= OnCurrentSelectItemIdChange;

    UIShipHangarFilter.OnFilterChange.OnAction -= OnFilterChange;
    DataClass.Instance.OnShipUpgradeStart.OnAction -= OnShipStateChange;
    DataClass.Instance.OnShipUpgradeComplete.OnAction -= OnShipStateChange;
    DataClass.Instance.OnShipUpgradeConfirm.OnAction -= OnShipUpgradeConfirm;
    DataClass.Instance.OnShipRepairStart.OnAction -= OnShipStateChange;
    DataClass.Instance.OnShipRepairComplete.OnAction -= OnShipStateChange;
    DataClass.Instance.OnShipDecoChange.OnAction -= OnShipStateChange;
    if (_isChange)
      DataClass.Instance.SaveUserData();
  }

  /// <summary>
  /// A filter change starts again from the first ship of the new list.
  /// </summary>
  void OnFilterChange(int num)
  {
    //シップ機体変更リセット
    _selectNum = 0;
    Reinit();
  }

  /// <summary>
  /// Only the selected ship's description is redrawn, and only in mode 0. Other ships and other
  /// modes ignore the event.
  /// </summary>
  void OnShipStateChange(string shipUid)
  {
    if (_currentShipData != null && _currentShipData.shipUId == shipUid)
    {
      if (_stateNum == 0)
      {
        UpdateNormalDescPage();
      }
    }
  }

  /// <summary>
  /// Unlike OnShipStateChange, this runs the full UpdateUI, so the carousel and drag range are
  /// refreshed too.
  /// </summary>
  void OnShipUpgradeConfirm(string shipUid)
  {
    if (_currentShipData != null && _currentShipData.shipUId == shipUid)
    {
      if (_stateNum == 0)
      {
        UpdateUI();
      }
    }
  }

  void OnCurrentSelectItemIdChange(string itemId)
  {
    if (_stateNum > 0)
    {
      UpdateAssignDescPage();
    }
  }

  void OnCurrentSelectSlotNumChange(int slotNum)
  {

    if (_stateNum > 0)
    {
      UpdateAssignDescPage();
    }
  }

  /// <summary>
  /// The drag range grows by one page. If this is now the only ship, the screen is rebuilt and page
  /// 0 is selected. If the selected ship sits just before the new last ship, the next slot is
  /// filled with it. For example, with 5 ships and _selectNum 3, slot 2 shows page 4.
  /// </summary>
  void OnShipBuildComplete(string shipId)
  {
    DCLog.Log("shipBuild");
    var viewList = GetFilteredList();
    dragControl.maxAngle = (viewList.Count - 1) * dragControl.snapAngle + 5;
    if (viewList.Count == 1)
    {
      _selectNum = 0;
      Reinit();
      OnPageChange(0);
    }
    else
    {
      if (_selectNum == viewList.Count - 2)
      {
        UpdatePageSlot(shipSlotList[2], _selectNum + 1);
      }
    }
  }

  /// <summary>
  /// In mode 0 the selection is clamped into the list. For example, _selectNum 7 with 5 ships
  /// becomes 4. The carousel then moves there and OnPageChange redraws. In other modes only the
  /// assign panel is refreshed.
  /// </summary>
  void UpdateUI()
  {
    var viewList = GetFilteredList();
    if (viewList.Count == 0)
    {
      return;
    }
    if (_stateNum == 0)
    {
      // ページング制限
      dragControl.minAngle = -5;
      if (viewList.Count == 0)
        dragControl.maxAngle = 5;
      else
        dragControl.maxAngle = (viewList.Count - 1) * dragControl.snapAngle + 5;

      if (_selectNum < 0)
        _selectNum = 0;
      else if (_selectNum >= viewList.Count)
        _selectNum = viewList.Count - 1;

      dragControl.MoveToPage(_selectNum, false);
      OnPageChange(_selectNum);
    }
    else
    {
      UpdateAssignDescPage();
    }
  }

  public void RefreshUI()
  {
    shipSlotList[1].RefreshUI();
    StateChange();
  }

  public void RefreshPage()
  {
    oldPage = -1;
    shipSlotList[1].RefreshUI();
    UpdateUI();
  }

  /// <summary>
  /// Out-of-range pages leave _currentShipData null and change nothing else. The stat baseline is
  /// taken here, so deltas in MainPropDisplay measure changes made since this ship was selected.
  /// </summary>
  void OnPageChange(int num)
  {
    var viewList = GetFilteredList();
    if (viewList.Count == 0)
    {
      return;
    }

    _selectNum = num;
    if (_selectNum < 0 || _selectNum >= viewList.Count)
    {
      _currentShipData = null;
    }
    else
    {
      _currentShipData = viewList[_selectNum];
    }
    if (_currentShipData == null)
    {
      return;
    }

    originalAtk = _currentShipData.GetTotalUIAtk();
    originalDef = _currentShipData.GetTotalUIDef();
    originalEvade = _currentShipData.GetTotalUIEvade();

    // After a reset, the slots are refilled directly and the spare is hidden.
    if (oldPage == -1)
    {
      shipSlotList[3].gameObject.SetActive(false);
      UpdatePageSlot(shipSlotList[0], _selectNum - 1);
      UpdatePageSlot(shipSlotList[1], _selectNum);
      UpdatePageSlot(shipSlotList[2], _selectNum + 1);
    }
    else
    {
      DCUtility.soundPopAtOrigin("tick");

      var frontSlot = shipSlotList[0];
      var backSlot = shipSlotList[3];

      // Moving back: the spare is filled with the new previous ship and put in front, so the old
      // previous slot becomes the centre. Moving forward: the spare is filled with the new next
      // ship and the old front slot goes to the end as the new spare. Each rotation shifts the
      // roles by one, which matches a move of one page.
      if (_selectNum < oldPage)
      {
        shipSlotList.Remove(backSlot);

        UpdatePageSlot(backSlot, _selectNum - 1);

        shipSlotList.Insert(0, backSlot);
      }
      else if (_selectNum > oldPage)
      {
        UpdatePageSlot(shipSlotList[3], _selectNum + 1);
        shipSlotList.Remove(frontSlot);
        shipSlotList.Add(frontSlot);

      }
    }
    oldPage = _selectNum;
    UpdateNormalDescPage();
    onPageChange.doAction();
  }

  /// <summary>
  /// Draws the normal-mode panel for the selected ship.
  /// </summary>
  public void UpdateNormalDescPage()
  {
    if (_currentShipData == null)
      return;

    var viewList = GetFilteredList();

    StarShipConst shipConst = ConstData<StarShipConst>.dict[_currentShipData.shipId];

    // The build level is shown one higher, so level 0 displays as "1".
    shipLevelText.text = (BuildTreeConst.GetBuildLevel(shipConst.id) + 1).ToString();

    shipNameText.text = string.IsNullOrEmpty(_currentShipData.shipUName) ? Localization.Get(shipConst.shipDefaultName) : _currentShipData.shipUName;
    shipDescText.text = Localization.Get(shipConst.shipDesc).ToUpper();

    mainProp.UpdateUI();
    slotSimpleProp.UpdateUI();
    skillProp.UpdateUI();

    BuildTreeEntity entity = BuildTreeConst.GetBuildEntity(_currentShipData.shipId);

    buttonRetirement.SetActive(_currentShipData.state == ShipState.Standby);

    // The blueprint badge is shown only while the ship is neither on standby nor under repair, and
    // only for a type above 0. Type 1 uses sprite 0.
    usedBluePrintSpr.gameObject.SetActive(false);

    switch (_currentShipData.state)
    {
      case ShipState.Standby:
      case ShipState.Repair:
        break;
      default:
        if (_currentShipData.upgradeBlueprintType > 0)
        {
          usedBluePrintSpr.gameObject.SetActive(true);
          usedBluePrintSpr.sprite = blueprintSpr[_currentShipData.upgradeBlueprintType - 1];
        }
        break;
    }
    // Upgrade button tab per state. Standby uses 4 when the build tree has no next or branch
    // entry, and 0 otherwise. Repair uses 3, Upgrade 1, upgrade complete 2, Building 5 and build
    // complete 6.
    switch (_currentShipData.state)
    {
      case ShipState.Standby:
        if (entity.nextIndex < 0 && (entity.branchIndex == null || entity.branchIndex.Count == 0))
          upgradeBtnTab.TabSelect(4);
        else
          upgradeBtnTab.TabSelect(0);
        break;
      case ShipState.Repair:
        upgradeBtnTab.TabSelect(3);
        break;
      case ShipState.Upgrade:
        upgradeBtnTab.TabSelect(1);
        break;
      case ShipState.UpgradComplete:
        upgradeBtnTab.TabSelect(2);
        break;
      case ShipState.Building:
        upgradeBtnTab.TabSelect(5);
        break;
      case ShipState.BuildingComplete:
        upgradeBtnTab.TabSelect(6);
        break;
    }
  }

  /// <summary>
  /// Draws the assign-mode panel, using the full slot layout instead of the compact strip.
  /// </summary>
  public void UpdateAssignDescPage()
  {


    if (_currentShipData == null)
      return;

    StarShipConst shipConst = ConstData<StarShipConst>.dict[_currentShipData.shipId];

    mainProp.UpdateUI();
    slotFullProp.UpdateUI();
    skillProp.UpdateUI();
  }

  /// <summary>
  /// Pages outside the list hide the slot. Otherwise the slot is turned to match its page angle,
  /// 172 − page × snapAngle. For example, page 2 with snapAngle 20 gives 132 degrees.
  /// </summary>
  void UpdatePageSlot(UIShipHangarSlot slot, int pageNum)
  {
    var viewList = GetFilteredList();
    if (pageNum < 0 || pageNum >= viewList.Count)
    {
      slot.gameObject.SetActive(false);
      return;
    }
    slot.transform.localEulerAngles = new Vector3(0, 172 - pageNum * dragControl.snapAngle, 0);
    slot.Init(viewList[pageNum]);
    slot.gameObject.SetActive(true);
  }

  /// <summary>
  /// Switches the layout for the current mode using 0.2 second tweens. Mode 0 unlocks dragging,
  /// clears the item selection and shows the compact slots. Modes 1 to 4 lock the carousel on its
  /// current page, open the mode's tab menu if it has an IMenu, and move the hangar view by slot
  /// type. Higher modes only lock the carousel.
  /// </summary>
  public void StateChange()
  {
    if (_stateNum == 0)
    {
      dragControlTab.TabSelect(0);
      dragControl.enabled = true;


      _currentSelectItemId.Val = null;
      infoAnchor.DOAnchorPos(new Vector2(0, -360), 0.2f);
      propAnchor.DOAnchorPos(new Vector2(-735, 292), 0.2f);
      tipBtnTrans.DOLocalMove(Vector3.zero, 0.2f);
      wheelCircleAnchor.DOLocalMove(new Vector3(0, 0, 0), 0.2f);
      skillDisplayAnchor.DOAnchorPosX(-197f, 0.2f);
      modeTab.TabSelect(0);

      slotTab.TabSelect(0);

      UpdateUI();

      hangarRot.ReturnToNormal();

      return;
    }
    else if (_stateNum < 5)
    {
      dragControlTab.TabSelect(1);
      dragControl.MoveToPage(dragControl._currentPage);
      dragControl.enabled = false;

      infoAnchor.DOAnchorPos(new Vector2(0, -220), 0.2f);
      propAnchor.DOAnchorPos(new Vector2(-192, 292), 0.2f);
      tipBtnTrans.DOLocalMove(new Vector3(1000, 0, 0), 0.2f);
      wheelCircleAnchor.DOLocalMove(new Vector3(500, 400f, 80), 0.2f);
      skillDisplayAnchor.DOAnchorPosX(0.0f, 0.2f);
      modeTab.TabSelect(_stateNum);
      var menu = modeTab.GetCurrentTabObject().GetComponent<IMenu>();
      if (menu != null)
        menu.Open();

      slotTab.TabSelect(1);

      switch (_currentSlotType)
      {
        case PartsSlotType.Weapon:
          hangarRot.OrbitToWeaponPos();
          break;
        case PartsSlotType.Thruster:
          hangarRot.OrbitToThrusterPos();
          break;
        default:
          hangarRot.ReturnToNormal();
          break;
      }

      UpdateUI();
    }
    else
    {
      dragControl.MoveToPage(dragControl._currentPage);
      dragControl.enabled = false;
      Debug.Log("shipBuildList init");
    }
  }

  /// <summary>
  /// Only in mode 0. It stores the tapped slot's type and asks the state machine for crew or part
  /// assignment.
  /// </summary>
  public void SelectSimpleSlot(UIShipPartsSlot slot)
  {
    if (_stateNum == 0)
    {

      _currentSlotType = slot.partsType;

      if (_currentSlotType == PartsSlotType.Crew)
      {
        GameControl.Instance.currentFsm.SendEvent("CREW_ASSIGN");
      }
      else
      {
        GameControl.Instance.currentFsm.SendEvent("PART_ASSIGN");
      }

    }
  }

  /// <summary>
  /// Cycles the full slot view: Weapon, then Addon, then Crew, then Thruster, then Weapon again.
  /// Any other type goes to Weapon. The selected item is cleared because it belonged to the
  /// previous slot type.
  /// </summary>
  public void ButtonAct_SwitchFullSlotMode()
  {
    switch (_currentSlotType)
    {
      case PartsSlotType.Weapon:
        _currentSlotType = PartsSlotType.Addon;
        break;
      case PartsSlotType.Addon:
        _currentSlotType = PartsSlotType.Crew;
        break;
      case PartsSlotType.Thruster:
        _currentSlotType = PartsSlotType.Weapon;
        break;
      case PartsSlotType.Crew:
        _currentSlotType = PartsSlotType.Thruster;
        break;
      default:
        _currentSlotType = PartsSlotType.Weapon;
        break;
    }

    _currentSelectItemId.Val = null;

    if (_currentSlotType == PartsSlotType.Crew)
    {
      GameControl.Instance.currentFsm.SendEvent("TO_CREW_ASSIGN");
    }
    else
    {
      if (UIPartsListSub.Instance)
      {
        UIPartsListSub.Instance.Refresh();
      }
      GameControl.Instance.currentFsm.SendEvent("TO_PART_ASSIGN");
    }

  }

  /// <summary>
  /// Empty slots are ignored. The selected id is set first, so its change handler refreshes the
  /// panel before the mode moves from 1 to 3 (part detail) or from 2 to 4 (crew detail). At most
  /// one of the two blocks runs, because the first one moves the mode to 3.
  /// </summary>
  public void SelectFullSlot(UIShipPartsSlot slot)
  {

    if (string.IsNullOrEmpty(slot._partsId))
      return;

    _currentSelectItemId.Val = slot._partsId;

    if (_stateNum == 1)
    {
      _stateNum = 3;
      partsListSub._stateNum = 1;
      partsListSub.partDetailUI.Init(slot._partsId, _currentShipData, _currentSlotType, slot._slotIndex);
      partDetailUI.gameObject.SetActive(true);
      partDetailUI.GetComponent<IMenu>().Open();
    }

    if (_stateNum == 2)
    {
      _stateNum = 4;
      crewListSub._stateNum = 1;
      crewDetailUI.Init(slot._partsId);
      crewDetailUI.gameObject.SetActive(true);
      crewDetailUI.GetComponent<IMenu>().Open();
    }
  }

  /// <summary>
  /// Confirms the upgrade in the data layer, then plays the effect and sound at the centre ship's
  /// model anchor.
  /// </summary>
  public void ButtonAct_UpgradeConfirm()
  {
    DataClass.Instance.UpgradeComfirmShip(_currentShipData.shipUId);
    GameObject eff = DCResourceProvider.Load<GameObject>("eff-shipUpgrade");

    DCUtility.soundPopAtOrigin("upgrade");
    Instantiate(eff, shipSlotList[1].modelAnchor.position, shipSlotList[1].modelAnchor.rotation);
    _isChange = false;
  }

  public void ButtonAct_BuildConfirm()
  {
    DataClass.Instance.BuildConfirmShip(_currentShipData.shipUId);
    GameObject eff = DCResourceProvider.Load<GameObject>("eff-shipUpgrade");

    DCUtility.soundPopAtOrigin("upgrade");
    Instantiate(eff, shipSlotList[1].modelAnchor.position, shipSlotList[1].modelAnchor.rotation);
    _isChange = false;
  }

  /// <summary>
  /// Opens the upgrade menu for the selected ship of the filtered list and marks the screen as
  /// changed.
  /// </summary>
  public void ButtonAct_Upgrade()
  {
    if (_selectNum == -1)
      return;

    var viewList = GetFilteredList();

    UIShipUpgrade us = MenuProvider.Instance.InstanceMenu("MenuShipUpgrade", "UIAnchor").GetComponent<UIShipUpgrade>();

    us.Init(viewList[_selectNum]);
    _isChange = true;
  }

  /// <summary>
  /// The offered refund is each build cost passed through GetSaleCost with 0.5. The dialog reports
  /// the player's choice to Action_RetireShip.
  /// </summary>
  public void ButtonAct_RetireShip()
  {

    var viewList = GetFilteredList();

    DCCost[] sellCosts = new DCCost[ConstData<StarShipConst>.dict[viewList[_selectNum].shipId].buildCost.Length];
    for (int i = 0; i < sellCosts.Length; i++)
    {
      sellCosts[i] = ConstData<StarShipConst>.dict[viewList[_selectNum].shipId].buildCost[i].GetSaleCost(0.5f);
    }

    MenuDialogueReward info = MenuProvider.Instance.InstanceMenu("MenuDialogueReward", "UIAnchor").GetComponent<MenuDialogueReward>();
    info.Init(
      Localization.Get("retireDesc").ToUpper() + " \n" + Localization.Get("retireReward")
      , Localization.Get("yes").ToUpper(), Localization.Get("no").ToUpper()
      , sellCosts
      , Action_RetireShip);
  }

  /// <summary>
  /// Only in mode 0. A choice of 1 cancels. The ship leaves the uid dictionary and releases its
  /// parts and crew before it is removed from the list.
  /// </summary>
  void Action_RetireShip(int selectNum)
  {
    if (_stateNum != 0)
    {
      return;
    }

    if (selectNum == 1)
    {
      return;
    }

    var viewList = GetFilteredList();

    StarShipData.dict.Remove(viewList[_selectNum].shipUId);

    viewList[_selectNum].ReleaseAllParts();
    viewList[_selectNum].ReleaseAllCrews();

    StarShipData sd = viewList[_selectNum];
    viewList.RemoveAt(_selectNum);
    // A filtered view is a separate list, so the ship must also be removed from the user's master
    // list. The default view is the master list itself.
    if (viewList != DataClass.Instance.userData.shipList)
      DataClass.Instance.userData.shipList.Remove(sd);
    // The selection stays in place, or moves back when the last ship was retired. For example,
    // retiring index 2 of 3 leaves 2 ships and selects index 1.
    _selectNum = Mathf.Min(_selectNum, viewList.Count - 1);
    Reinit();
    UpdateUI();
    DataClass.Instance.OnShipRetirement.doAction();
    DCUtility.soundPopAtOrigin("remove");
    _isChange = true;
  }

  /// <summary>
  /// Back goes one level up. In mode 0 it returns to the tab that switched to the hangar, or sends
  /// BACK. In modes 1 and 2 an open detail view is closed before BACK is sent. Modes 3 and 4 close
  /// their detail view, and any other mode sends BACK.
  /// </summary>
  void BackEvent()
  {
    if (_stateNum == 0)
    {
      if (UISub.isSwitchToHangar)
      {
        UISub.Instance.ButtonAct_tabSelect(1);
        UISub.isSwitchToHangar = false;
      }
      else
        GameControl.Instance.currentFsm.SendEvent("BACK");
    }

    else if (_stateNum == 1)
    {
      if (partsListSub._stateNum > 0)
      {
        partsListSub.ButtonAct_CloseDetail();
      }
      else
      {
        GameControl.Instance.currentFsm.SendEvent("BACK");
      }
    }
    else if (_stateNum == 2)
    {
      if (crewListSub._stateNum > 0)
      {
        crewListSub.ButtonAct_CloseDetail();
      }
      else
      {
        GameControl.Instance.currentFsm.SendEvent("BACK");
      }
    }
    else if (_stateNum == 3)
    {
      partsListSub.ButtonAct_CloseDetail();
    }
    else if (_stateNum == 4)
    {
      crewListSub.ButtonAct_CloseDetail();
    }
    else
    {
      GameControl.Instance.currentFsm.SendEvent("BACK");
    }
  }

  /// <summary>
  /// Only in mode 1, and only when at least one of the part is in stock. Any part already in the
  /// slot goes back to the item counts before the new part is taken out. For example, with X at 2
  /// and Y fitted at 0, fitting X leaves X at 1 and Y at 1. The panel and parts list are refreshed
  /// in every mode.
  /// </summary>
  public void AssignParts(int index, string partsId)
  {

    if (_stateNum == 1)
    {
      if (!ud.itemCountDict.ContainsKey(partsId) || ud.itemCountDict[partsId] <= 0)
        return;

      List<string> currentSlotList = _currentShipData.GetSlotList(_currentSlotType);
      if (!string.IsNullOrEmpty(currentSlotList[index]))
      {
        if (ud.itemCountDict.ContainsKey(currentSlotList[index]))
          ud.itemCountDict[currentSlotList[index]]++;
        else
          ud.itemCountDict.Add(currentSlotList[index], 1);
      }

      currentSlotList[index] = partsId;
      if (ud.itemCountDict.ContainsKey(partsId))
        ud.itemCountDict[partsId]--;
      else
        ud.itemCountDict.Add(partsId, 0);

      shipSlotList[1].UpdateThruster();
      shipSlotList[1].UpdateWeapon();
      if (_currentSlotType == PartsSlotType.Weapon)
        shipSlotList[1].modelAnchor.GetChild(0).GetComponent<AttachPointContainer>().PopPtcWeaponPoint(index, true);
      if (_currentSlotType == PartsSlotType.Thruster)
        shipSlotList[1].modelAnchor.GetChild(0).GetComponent<AttachPointContainer>().PopPtcThrusterPoint(index, true);
      _isChange = true;
    }
    UpdateAssignDescPage();
    partsListSub.Refresh();
  }

  /// <summary>
  /// Swaps two slot entries of the current type with no mode check and no change to item counts.
  /// Particles are turned off at the source index and played at the target index.
  /// </summary>
  public void SwitchParts(int fromIndex, int toIndex)
  {

    List<string> currentSlotList = _currentShipData.GetSlotList(_currentSlotType);

    string tempStr = currentSlotList[toIndex];
    currentSlotList[toIndex] = currentSlotList[fromIndex];
    currentSlotList[fromIndex] = tempStr;

    UpdateAssignDescPage();

    shipSlotList[1].UpdateThruster();
    shipSlotList[1].UpdateWeapon();
    if (_currentSlotType == PartsSlotType.Weapon)
    {
      shipSlotList[1].modelAnchor.GetChild(0).GetComponent<AttachPointContainer>().PopPtcWeaponPoint(fromIndex, false);
      shipSlotList[1].modelAnchor.GetChild(0).GetComponent<AttachPointContainer>().PopPtcWeaponPoint(toIndex, true);
    }
    if (_currentSlotType == PartsSlotType.Thruster)
    {
      shipSlotList[1].modelAnchor.GetChild(0).GetComponent<AttachPointContainer>().PopPtcThrusterPoint(fromIndex, false);
      shipSlotList[1].modelAnchor.GetChild(0).GetComponent<AttachPointContainer>().PopPtcThrusterPoint(toIndex, true);
    }
    _isChange = true;
  }

  /// <summary>
  /// Only in mode 1. A fitted part is returned to stock and its slot becomes string.Empty, not
  /// null, so the slot still counts as existing. Model refresh, sound and _isChange run even when
  /// the slot was already empty.
  /// </summary>
  public void DetachParts(int index)
  {

    if (_stateNum == 1)
    {
      List<string> currentSlotList = _currentShipData.GetSlotList(_currentSlotType);

      if (!string.IsNullOrEmpty(currentSlotList[index]))
      {
        if (ud.itemCountDict.ContainsKey(currentSlotList[index]))
          ud.itemCountDict[currentSlotList[index]]++;
        else
          ud.itemCountDict.Add(currentSlotList[index], 1);

        currentSlotList[index] = string.Empty;

        UpdateAssignDescPage();
        partsListSub.Refresh();
      }

      shipSlotList[1].UpdateThruster();
      shipSlotList[1].UpdateWeapon();
      if (_currentSlotType == PartsSlotType.Weapon)
        shipSlotList[1].modelAnchor.GetChild(0).GetComponent<AttachPointContainer>().PopPtcWeaponPoint(index, false);
      if (_currentSlotType == PartsSlotType.Thruster)
        shipSlotList[1].modelAnchor.GetChild(0).GetComponent<AttachPointContainer>().PopPtcThrusterPoint(index, false);

      DCUtility.SoundPopAtOrigin("get");

      _isChange = true;

    }
  }

  /// <summary>
  /// Updates only the model, particles and sound for a removed part, in mode 1 or 3. Slot contents
  /// and item counts are left as they are.
  /// </summary>
  public void DetachPartsAndNoPartDataWrite(PartsSlotType slotType, int index)
  {

    if (_stateNum == 3 || _stateNum == 1)
    {
      List<string> currentSlotList = _currentShipData.GetSlotList(slotType);


      shipSlotList[1].UpdateThruster();
      shipSlotList[1].UpdateWeapon();
      if (slotType == PartsSlotType.Weapon)
        shipSlotList[1].modelAnchor.GetChild(0).GetComponent<AttachPointContainer>().PopPtcWeaponPoint(index, false);
      if (slotType == PartsSlotType.Thruster)
        shipSlotList[1].modelAnchor.GetChild(0).GetComponent<AttachPointContainer>().PopPtcThrusterPoint(index, false);

      DCUtility.SoundPopAtOrigin("get");

      _isChange = true;
    }
  }

  /// <summary>
  /// Only in mode 2, and only for crew on standby. A crew member already in the slot goes back to
  /// standby with no ship. The new crew member is then boarded with this ship's uid. The panel and
  /// crew list are refreshed in every mode.
  /// </summary>
  public void AssignCrew(int index, string partsId)
  {
    if (_stateNum == 2)
    {
      CrewData cd = CrewData.dict[partsId];

      if (cd.state != CrewState.Standby)
        return;


      List<string> currentSlotList = _currentShipData.GetSlotList(_currentSlotType);
      if (!string.IsNullOrEmpty(currentSlotList[index]))
      {
        CrewData lastCrew = CrewData.dict[currentSlotList[index]];
        lastCrew.state = CrewState.Standby;
        lastCrew.onBoardUId = string.Empty;
      }

      currentSlotList[index] = partsId;
      cd.state = CrewState.OnBoard;
      cd.onBoardUId = _currentShipData.shipUId;//何も装備されていない場合はstringEmpty
      _isChange = true;
    }
    UpdateAssignDescPage();
    crewListSub.Refresh();
  }

  /// <summary>
  /// Only in mode 2, and only for an occupied slot. The crew member goes back to standby and the
  /// slot becomes string.Empty.
  /// </summary>
  public void DismissCrew(int index)
  {

    if (_stateNum == 2)
    {
      List<string> currentSlotList = _currentShipData.GetSlotList(_currentSlotType);

      if (!string.IsNullOrEmpty(currentSlotList[index]))
      {
        CrewData cd = CrewData.dict[currentSlotList[index]];
        cd.state = CrewState.Standby;
        cd.onBoardUId = string.Empty;
        currentSlotList[index] = string.Empty;

        UpdateAssignDescPage();
        crewListSub.Refresh();

        _isChange = true;
      }

    }
  }

  /// <summary>
  /// Opens the touch keyboard with the current name, behind a pause cover.
  /// </summary>
  public void ButtonAct_EditName()
  {
    DCTouchKeyboard.Open(Action_Rename, _currentShipData.shipUName);

    MenuProvider.Instance.InstanceMenu("pauseCover", "UIAnchor");
  }

  /// <summary>
  /// Only a completed edit is applied. It removes the cover and fires the deco change event, so
  /// OnShipStateChange redraws the name for the selected ship.
  /// </summary>
  void Action_Rename(bool isComplete, string nameStr)
  {
    if (isComplete)
    {
      _currentShipData.shipUName = nameStr;
      MenuProvider.Instance.DestroyMenu("pauseCover");
      DataClass.Instance.OnShipDecoChange.doAction(_currentShipData.shipUId);
      _isChange = true;
    }
  }


  /// <summary>
  /// Stat baselines taken in OnPageChange when a ship is selected. MainPropDisplay compares live
  /// stats against them.
  /// </summary>
  public static float originalAtk = 0;
  public static float originalDef = 0;
  public static float originalEvade = 0;
}
