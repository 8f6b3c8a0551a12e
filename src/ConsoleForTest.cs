/*
 * Holds several Unity UI behaviours for a ship game: a ship upgrade dialog, animated menus, planet
 * selection, sub-menu tab routing and a pause button. UIShipUpgrade reads the build tree for the
 * source ship and sets up one or two UIShipUpgradeEntity panels. ButtonAct_Upgrade charges the
 * cost and opens a blueprint menu. Its static Callback_Upgrade then starts an upgrade timer or
 * refunds the charge. The IMenu classes share one state number: 0 closed, 1 closing, 3 opening and
 * 2 open, driven by DOTween callbacks. Static fields carry the chosen ship, stage and tab between
 * menus and game FSM events.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIShipUpgrade : MonoBehaviour
{
	public UIShipUpgradeEntity[] upgradeEntity;

	/// <summary>
	/// These are static because Callback_Upgrade is static and reads them. Init and
	/// ButtonAct_Upgrade must set them before the blueprint menu calls back.
	/// </summary>
	public static string srcShipId;

	public static string tgtShipId;

	public static StarShipData srcShipData;

	private string _starShipId0;

	/// <summary>
	/// Button number 0 picks _starShipId1 and any other number picks _starShipId2.
	/// </summary>
	private string _starShipId1;

	private string _starShipId2;

	/// <summary>
	/// The source ship's node gives the layout. A positive nextIndex means one successor, shown
	/// centred with the second panel hidden. A zero nextIndex with at least two branch indices
	/// means a fork, shown as left and right panels with offsets -1 and 1. A negative nextIndex, or
	/// zero with fewer than two branches, sets up neither panel.
	/// </summary>
	public void Init(StarShipData shipData)
	{
		srcShipData = shipData;
		srcShipId = srcShipData.shipId;
		BuildTreeConst buildTreeConst = ConstData<BuildTreeConst>.dict[BuildTreeConst.buildRootDict[srcShipId]];
		BuildTreeEntity entity = ConstData<BuildTreeConst>.dict[BuildTreeConst.buildRootDict[srcShipId]].GetEntity(srcShipId);
		if (entity.nextIndex >= 0)
		{
			if (entity.nextIndex > 0)
			{
				_starShipId1 = buildTreeConst.buildTreeList[entity.nextIndex].myId;
				upgradeEntity[0].Init(srcShipId, _starShipId1, 0);
				upgradeEntity[1].gameObject.SetActive(false);
				upgradeEntity[0].transform.localPosition = new Vector3(0f, -15f, 0f);
			}
			else if (entity.nextIndex == 0 && entity.branchIndex.Count > 1)
			{
				_starShipId1 = buildTreeConst.buildTreeList[entity.branchIndex[0]].myId;
				_starShipId2 = buildTreeConst.buildTreeList[entity.branchIndex[1]].myId;
				upgradeEntity[0].Init(srcShipId, buildTreeConst.buildTreeList[entity.branchIndex[0]].myId, -1);
				upgradeEntity[1].Init(srcShipId, buildTreeConst.buildTreeList[entity.branchIndex[1]].myId, 1);
				upgradeEntity[0].transform.localPosition = new Vector3(-460f, -15f, 0f);
				upgradeEntity[1].transform.localPosition = new Vector3(460f, -15f, 0f);
				upgradeEntity[1].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Acts only when the chosen target is already unlocked; otherwise nothing happens and the
	/// dialog stays open.
	/// </summary>
	public void ButtonAct_Upgrade(int num)
	{
		UserData userData = DataClass.Instance.userData;
		tgtShipId = ((num != 0) ? _starShipId2 : _starShipId1);
		if (userData.unlockedItemList.Contains(tgtShipId))
		{
			// For example, a target costing 1000 of a resource and a source costing 600 charges
			// 1000 − 300 = 700.
			DCCost[] array = DCCost.Sub(ConstData<StarShipConst>.dict[tgtShipId].buildCost, 1f, ConstData<StarShipConst>.dict[srcShipId].buildCost, 0.5f);
			// The charge is taken before the blueprint choice, so cancelling in Callback_Upgrade
			// has to give it back.
			if (userData.ConsumeCost(array))
			{
				Debug.Log("tgtShipId:" + tgtShipId);
				srcShipData.upgradeTargetId = tgtShipId;
				UIBluePrintSelect component = MenuProvider.Instance.InstanceMenu("MenuBluePrintSelect", "UIAnchor").GetComponent<UIBluePrintSelect>();
				component.Init(Localization.Get("shipItemBluePrint"), Callback_Upgrade);
			}
			else
			{
				NotEnoughCredit.PopNotEnoughDlg(array);
			}
			// The dialog is destroyed whether or not the cost could be paid.
			MenuProvider.Instance.DestroyMenu(base.transform);
		}
	}

	/// <summary>
	/// A selectNum of 0 confirms the upgrade. The blueprint, state and start time are written to
	/// the shared ship data. A timer keyed by the ship's unique id is added with the target's build
	/// duration and a "blueprint|targetId" payload, and then the data is saved. Any other selectNum
	/// refunds the charge.
	/// </summary>
	public static void Callback_Upgrade(int selectNum, int selectBluePrint)
	{
		UserData userData = DataClass.Instance.userData;
		if (selectNum == 0)
		{
			srcShipData.upgradeBlueprintType = selectBluePrint;
			srcShipData.state = ShipState.Upgrade;
			// ToOADate stores local time as fractional days in a double.
			srcShipData.upgradeStartTime.Val = DateTime.Now.ToOADate();
			TimerBuildRecord.AddTimer("upgrade-" + srcShipData.shipUId, ConstData<StarShipConst>.dict[tgtShipId].buildDuration, "UpgradeCompleteShip", string.Format("{0}|{1}", selectBluePrint, tgtShipId));
			DataClass.Instance.OnShipUpgradeStart.doAction(srcShipData.shipUId);
			DataClass.Instance.SaveUserData();
			DCUtility.soundPopAtOrigin("upgrade");
		}
		else
		{
			// The refund is what was charged: the target's build cost less half the source's.
			DCCost[] cost = DCCost.Sub(ConstData<StarShipConst>.dict[tgtShipId].buildCost, 1f, ConstData<StarShipConst>.dict[srcShipId].buildCost, 0.5f);
			userData.AddCost(cost);
		}
	}
}
/// <summary>
/// One upgrade option panel. Init picks one of three views from the target ship's unlock state:
/// upgrade stats and cost, unlock cost, or the tech level that is required.
/// </summary>
public class UIShipUpgradeEntity : MonoBehaviour
{
	[Serializable]
	public struct SimpleProp
	{
		public TextMesh atkText;

		public TextMesh defText;

		public TextMesh evadeText;

		public TextMesh supplyText;

		public TextMesh weaponText;

		public TextMesh addonText;

		public TextMesh thrusterText;

		public TextMesh crewText;

		public TextMesh upgradeTimeText;

		/// <summary>
		/// Each stat shows the new value, plus a smaller yellow "(+diff)" only when it rose. For
		/// example, attack going from 12 to 15 shows "15 (+3)". An equal or lower value shows just
		/// "15".
		/// </summary>
		public void UpdateUI(StarShipConst oldStarShip, StarShipConst newStartShip)
		{
			if (newStartShip.atk - oldStarShip.atk > 0)
			{
				atkText.text = $"{newStartShip.atk}<size=28><color=yellow> (+{newStartShip.atk - oldStarShip.atk})</color></size>";
			}
			else
			{
				atkText.text = newStartShip.atk.ToString();
			}
			if (newStartShip.def - oldStarShip.def > 0)
			{
				defText.text = $"{newStartShip.def}<size=28><color=yellow> (+{newStartShip.def - oldStarShip.def})</color></size>";
			}
			else
			{
				defText.text = newStartShip.def.ToString();
			}
			if (newStartShip.evade - oldStarShip.evade > 0)
			{
				evadeText.text = $"{newStartShip.evade}<size=28><color=yellow> (+{newStartShip.evade - oldStarShip.evade})</color></size>";
			}
			else
			{
				evadeText.text = newStartShip.evade.ToString();
			}
			if (newStartShip.reqSupply - oldStarShip.reqSupply > 0)
			{
				supplyText.text = $"{newStartShip.reqSupply}<size=28><color=yellow> (+{newStartShip.reqSupply - oldStarShip.reqSupply})</color></size>";
			}
			else
			{
				supplyText.text = newStartShip.reqSupply.ToString();
			}
			if (newStartShip.slotNumWeapon - oldStarShip.slotNumWeapon > 0)
			{
				weaponText.text = $"{newStartShip.slotNumWeapon}<size=28><color=yellow> (+{newStartShip.slotNumWeapon - oldStarShip.slotNumWeapon})</color></size>";
			}
			else
			{
				weaponText.text = newStartShip.slotNumWeapon.ToString();
			}
			if (newStartShip.slotNumAddon - oldStarShip.slotNumAddon > 0)
			{
				addonText.text = $"{newStartShip.slotNumAddon}<size=28><color=yellow> (+{newStartShip.slotNumAddon - oldStarShip.slotNumAddon})</color></size>";
			}
			else
			{
				addonText.text = newStartShip.slotNumAddon.ToString();
			}
			if (newStartShip.slotNumThruster - oldStarShip.slotNumThruster > 0)
			{
				thrusterText.text = $"{newStartShip.slotNumThruster}<size=28><color=yellow> (+{newStartShip.slotNumThruster - oldStarShip.slotNumThruster})</color></size>";
			}
			else
			{
				thrusterText.text = newStartShip.slotNumThruster.ToString();
			}
			if (newStartShip.slotNumCrew - oldStarShip.slotNumCrew > 0)
			{
				crewText.text = $"{newStartShip.slotNumCrew}<size=28><color=yellow> (+{newStartShip.slotNumCrew - oldStarShip.slotNumCrew})</color></size>";
			}
			else
			{
				crewText.text = newStartShip.slotNumCrew.ToString();
			}
			upgradeTimeText.text = DCUtility.GetTimeString(newStartShip.buildDuration);
		}
	}

	public TextMesh nameText;

	public Transform modelAnchor;

	public GameObject rectObject;

	public DCTab stateTab;

	public DCTab unlockStateTab;

	public DCCostArrayUI upgradeCostUI;

	public DCCostArrayUI unlockCostUI;

	public SpriteRenderer reqTechIcon;

	public Text reqTechText;

	public SimpleProp simpleProp;

	private DCCost[] _upgradeCost;

	private StarShipConst _srcShipConst;

	private StarShipConst _targetShipConst;

	private int _offset;

	private UserData ud;

	public Material lockedMat;

	/// <summary>
	/// The default offset of 0 centres the model and hides rectObject; -1 and 1 are used for the
	/// two sides of a fork.
	/// </summary>
	public void Init(string srcShipId, string targetShipId, int offset = 0)
	{
		ud = DataClass.Instance.userData;
		_offset = offset;
		_srcShipConst = ConstData<StarShipConst>.dict[srcShipId];
		_targetShipConst = ConstData<StarShipConst>.dict[targetShipId];
		UpdateUI();
	}

	/// <summary>
	/// This is also called again after an unlock, so the panel switches from the unlock view to the
	/// upgrade view.
	/// </summary>
	private void UpdateUI()
	{
		nameText.text = Localization.Get(_targetShipConst.shipDefaultName);
		rectObject.SetActive(_offset != 0);
		// The model is shifted against the offset: -1 gives x = 140 and 1 gives x = -140.
		modelAnchor.SetLocalX(-_offset * 140);
		if (ud.unlockedItemList.Contains(_targetShipConst.id))
		{
			UpdateUpgradeUI();
		}
		else if (_targetShipConst.unlockCond.IsUnlockable())
		{
			UpdateUnlock();
		}
		else
		{
			UpdateUnlockReq();
		}
	}

	private void UpdateUnlock()
	{
		_targetShipConst.shipPrefabRsc.LoadAsync(LoadObjLocked);
		stateTab.TabSelect(1);
		unlockStateTab.TabSelect(0);
		unlockCostUI.Cost = _targetShipConst.unlockCost;
	}

	private void UpdateUnlockReq()
	{
		_targetShipConst.shipPrefabRsc.LoadAsync(LoadObjLocked);
		stateTab.TabSelect(1);
		unlockStateTab.TabSelect(1);
		// The tech entry is keyed by the enum name of the target ship's techType.
		reqTechIcon.sprite = ConstData<TechConst>.dict[_targetShipConst.techType.ToString()].techIconSprite;
		// The localized template is uppercased before the required level is put into it.
		reqTechText.text = string.Format(Localization.Get("levelRequire").ToUpper(), _targetShipConst.unlockCond.GetReqLevel(_targetShipConst.techType));
	}

	private void UpdateUpgradeUI()
	{
		_targetShipConst.shipPrefabRsc.LoadAsync(LoadObjNormal);
		stateTab.TabSelect(0);
		// This is the same formula UIShipUpgrade.ButtonAct_Upgrade charges, so the shown cost
		// matches what is taken.
		_upgradeCost = DCCost.Sub(_targetShipConst.buildCost, 1f, _srcShipConst.buildCost, 0.5f);
		upgradeCostUI.Cost = _upgradeCost;
		simpleProp.UpdateUI(_srcShipConst, _targetShipConst);
	}

	/// <summary>
	/// The async load can finish after the menu is destroyed. Unity's == reports destroyed objects
	/// as null, so such loads are skipped.
	/// </summary>
	private void LoadObjNormal(string path, UnityEngine.Object obj)
	{
		if (!(modelAnchor == null))
		{
			Transform transform = modelAnchor.FillObject(obj as GameObject);
			// Layer 5 is Unity's built-in UI layer.
			transform.SetLayerRrecursively(5);
			transform.GetComponent<SizeNormal>().SetNormalSize();
		}
	}

	/// <summary>
	/// Like LoadObjNormal, but it repaints the model with lockedMat. Any exception is swallowed,
	/// which leaves the anchor as it was.
	/// </summary>
	private void LoadObjLocked(string path, UnityEngine.Object obj)
	{
		try
		{
			Transform transform = modelAnchor.FillObject(obj as GameObject);
			transform.SetLayerRrecursively(5);
			transform.GetComponent<SizeNormal>().SetNormalSize();
			MatChange(transform, lockedMat);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Walks the hierarchy depth first and sets every MeshRenderer to the shared material and the
	/// "Dialogue" sorting layer.
	/// </summary>
	private void MatChange(Transform t, Material mat)
	{
		MeshRenderer component = t.GetComponent<MeshRenderer>();
		if (component != null)
		{
			component.sharedMaterial = mat;
			component.sortingLayerName = "Dialogue";
		}
		for (int i = 0; i < t.childCount; i++)
		{
			MatChange(t.GetChild(i), mat);
		}
	}

	/// <summary>
	/// After a successful payment the id is added, the panel is rebuilt into the upgrade view, and
	/// only then is the data saved.
	/// </summary>
	public void ButtonAct_Unlock()
	{
		if (ud.ConsumeCost(_targetShipConst.unlockCost))
		{
			ud.unlockedItemList.Add(_targetShipConst.id);
			UpdateUI();
			DataClass.Instance.SaveUserData();
			DCUtility.soundPopAtOrigin("get");
		}
		else
		{
			NotEnoughCredit.PopNotEnoughDlg(_targetShipConst.unlockCost);
		}
	}

	/// <summary>
	/// Points the parts build screen at the required tech in category 0 and switches UISub to tab
	/// 0. It then destroys the transform two parents above this panel.
	/// </summary>
	public void ButtonAct_LockDetail()
	{
		TechConst techConst = ConstData<TechConst>.dict[_targetShipConst.techType.ToString()];
		UIPartBuild.focusPartsId = _targetShipConst.techType.ToString();
		UIPartBuild._categoryNum = 0;
		UISub.Instance.ButtonAct_tabSelect(0);
		MenuProvider.Instance.DestroyMenu(base.transform.parent.parent);
	}
}
/// <summary>
/// Two anchors slide on Z from -300 to 0, the second after delayTime. The state reaches 2 only when
/// the delayed tween ends.
/// </summary>
public class MenuSide : MonoBehaviour, IMenu
{
	public Transform[] anchorTrans;

	public float animTime;

	public float delayTime;

	public Ease easeType;

	private int _menuStateNum;

	public int GetMenuState()
	{
		return _menuStateNum;
	}

	public void Open()
	{
		// Opening is allowed from closed or closing. Running tweens are killed first so a
		// half-finished close doesn't fight the open.
		if (_menuStateNum < 2)
		{
			_menuStateNum = 3;
			DOTween.Kill(anchorTrans[0]);
			DOTween.Kill(anchorTrans[1]);
			anchorTrans[0].SetLocalZ(-300f);
			anchorTrans[1].SetLocalZ(-300f);
			anchorTrans[0].DOLocalMoveZ(0f, animTime).SetEase(easeType);
			anchorTrans[1].DOLocalMoveZ(0f, animTime).SetEase(easeType).SetDelay(delayTime)
				.OnComplete(delegate
				{
					_menuStateNum = 2;
				});
			if (!base.gameObject.activeSelf)
			{
				base.gameObject.SetActive(true);
			}
		}
	}

	public void Close()
	{
		// Closing is allowed from opening or open. The object is deactivated only after the second
		// anchor finishes.
		if (_menuStateNum > 1)
		{
			_menuStateNum = 1;
			DOTween.Kill(anchorTrans[0]);
			DOTween.Kill(anchorTrans[1]);
			anchorTrans[0].DOLocalMoveZ(-300f, animTime).SetEase(easeType);
			anchorTrans[1].DOLocalMoveZ(-300f, animTime).SetEase(easeType).SetDelay(delayTime)
				.OnComplete(delegate
				{
					_menuStateNum = 0;
					base.gameObject.SetActive(false);
				});
		}
	}

	public void SwitchState(string stateName)
	{
	}

	private void OnEnable()
	{
	}

	/// <summary>
	/// Resets to closed so a menu disabled mid-tween can open again.
	/// </summary>
	private void OnDisable()
	{
		_menuStateNum = 0;
	}
}
/// <summary>
/// Each button sends a fixed event to the game's current FSM.
/// </summary>
public class UISide : MonoBehaviour
{
	public void ButtonAct_formation()
	{
		GameControl.Instance.currentFsm.SendEvent("FORMATION");
	}

	public void ButtonAct_build()
	{
		GameControl.Instance.currentFsm.SendEvent("BUILD");
	}

	public void ButtonAct_Management()
	{
		GameControl.Instance.currentFsm.SendEvent("MANAGE");
	}
}
/// <summary>
/// Slides a single anchor on Y. FsmMain.flowDirect picks the side: true enters from -10000 and
/// leaves to 10000, false enters from 10000 and leaves to -20000.
/// </summary>
public class MenuPlanetSelect : MonoBehaviour, IMenu
{
	public Transform anchorTrans;

	public float animTime;

	public Ease easeType;

	private int _menuStateNum;

	public int GetMenuState()
	{
		return _menuStateNum;
	}

	public void Open()
	{
		if (_menuStateNum < 2)
		{
			// The planet list is rebuilt before the slide starts, so it is filled in while moving.
			GetComponent<UIPlanetSelect>().Init();
			_menuStateNum = 3;
			DOTween.Kill(anchorTrans);
			anchorTrans.SetLocalPosition(new Vector3(0f, (float)(FsmMain.flowDirect ? (-10000) : 10000), 0f));
			anchorTrans.DOLocalMoveY(0f, animTime).SetEase(easeType).OnComplete(delegate
			{
				_menuStateNum = 2;
			});
			if (!base.gameObject.activeSelf)
			{
				base.gameObject.SetActive(true);
			}
		}
	}

	public void ButtonAct_CloseTip()
	{
	}

	public void Close()
	{
		if (_menuStateNum > 1)
		{
			_menuStateNum = 1;
			DOTween.Kill(anchorTrans);
			anchorTrans.DOLocalMoveY(FsmMain.flowDirect ? 10000 : (-20000), animTime).SetEase(easeType).OnComplete(delegate
			{
				_menuStateNum = 0;
				base.gameObject.SetActive(false);
			});
		}
	}

	public void SwitchState(string stateName)
	{
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
		_menuStateNum = 0;
	}
}
/// <summary>
/// One planet slot in the selection wheel. It shows name, sprite, discovered mines, completion,
/// link colour and high score from the player's stage data.
/// </summary>
public class UIPlanetEntity : MonoBehaviour
{
	public UIPlanetSelect planetSelect;

	public int num;

	private string planetID;

	private StageData sd;

	private StageConst sc;

	public TextMesh nameText;

	public TextMesh scoreText;

	public SpriteRenderer planerSpr;

	public SpriteRenderer nextLinkSpr;

	public Color colorActiveLink;

	public Color colorDeactiveLink;

	public SpriteRenderer[] wheelSpr;

	public Color[] colorActive;

	public Color[] colorDeactive;

	public GameObject gasObj;

	public GameObject mineralObj;

	public GameObject completeMarkObj;

	public void Init(string id)
	{
		// Nothing is set while StartFlag.isStart is false, which leaves sd and sc unset.
		if (StartFlag.isStart)
		{
			planetID = id;
			sd = DataClass.Instance.userData.GetStageData(planetID);
			sc = ConstData<StageConst>.dict[planetID];
			UpdateUI();
		}
	}

	public void ButtonAct_Select()
	{
		if (!sd.isPlayable)
		{
			ToasterMessage.Instance.SetSimpleMessage(Localization.Get("cantStartPlanet"), "failed");
		}
		else
		{
			planetSelect.ButtonAct_Select(num);
		}
	}

	private void UpdateUI()
	{
		// The stage name is passed through Localization only when isLocalizeName is set.
		nameText.text = ((!sc.isLocalizeName) ? sc.stageName : Localization.Get(sc.stageName));
		// With an empty sprite path the renderer keeps whatever sprite it had.
		if (!string.IsNullOrEmpty(sc.planetSpr.path))
		{
			sc.planetSpr.LoadAsync(SprLoadEnd);
		}
		gasObj.SetActive(sd.gasMineDiscovered);
		mineralObj.SetActive(sd.mineralMineDiscoverd);
		completeMarkObj.SetActive(sd.isComplete);
		nextLinkSpr.color = (sd.isComplete ? colorActiveLink : colorDeactiveLink);
		for (int i = 0; i < wheelSpr.Length; i++)
		{
			wheelSpr[i].color = (sd.isPlayable ? colorActive[i] : colorDeactive[i]);
		}
		// N0 adds group separators, so 12345 shows as "12,345 pts" in an English culture.
		// Unplayable stages show no score.
		scoreText.text = ((!sd.isPlayable) ? string.Empty : $"{sd.highScore:N0}<size=18> pts</size>");
	}

	private void SprLoadEnd(string path, UnityEngine.Object spr)
	{
		try
		{
			planerSpr.sprite = (spr as Sprite);
			// A fully transparent black tint counts as no tint and is replaced by white.
			planerSpr.color = ((sc.planetColorTint != new Color(0f, 0f, 0f, 0f)) ? sc.planetColorTint : Color.white);
		}
		catch
		{
		}
	}
}
public class UIPlanetSelect : MonoBehaviour
{
	/// <summary>
	/// This survives menu reloads because it is static. The starting -2 is below -1, which
	/// GetFocusStageNum treats as a first visit.
	/// </summary>
	public static int _selectedStage = -2;

	public UIPlanetEntity[] planetEntity;

	public Transform focusMark;

	public Transform focusMark2;

	private GalaxyConst gc;

	public DragToObjectRotSnap dragSnap;

	private UserData ud;

	private int _focusNum;

	public void Init()
	{
		ud = DataClass.Instance.userData;
		// A negative lastPlayedGalaxy falls back to galaxy 0.
		gc = ConstData<GalaxyConst>.list[Mathf.Max(0, ud.lastPlayedGalaxy)];
		GameData.currentGalaxyConst = gc;
		_focusNum = GetFocusStageNum();
		// A focus of -1 still scrolls to page 0.
		dragSnap.MoveToPage(Mathf.Max(0, _focusNum), imm: false);
		UpdateUI();
	}

	/// <summary>
	/// An explicit selection of 0 or more wins. Otherwise the last played stage is used. Focus
	/// moves on by one when that stage is complete, below index 9, the next stage is playable, and
	/// either this is a first visit or the last battle was won. For example, stage 3 complete with
	/// stage 4 playable gives 4. An unplayable last stage gives -1.
	/// </summary>
	private int GetFocusStageNum()
	{
		if (_selectedStage >= 0)
		{
			return _selectedStage;
		}
		if (ud.lastPlayedStage < 0)
		{
			// With no last stage saved, the focus goes to the last completed stage, or to the
			// first when none is completed.
			ud.lastPlayedStage = Mathf.Max(0, ud.GetGalaxyData(gc.id).completeStage - 1);
		}
		StageData stageData = ud.GetStageData(gc.stageID[ud.lastPlayedStage]);
		int result = ud.lastPlayedStage;
		if (stageData.isComplete && ud.lastPlayedStage < 9 && ud.GetStageData(gc.stageID[ud.lastPlayedStage + 1]).isPlayable && (_selectedStage < -1 || BattleReport.isPlayerWin))
		{
			return ud.lastPlayedStage + 1;
		}
		if (!stageData.isPlayable)
		{
			result = -1;
		}
		return result;
	}

	/// <summary>
	/// Entities are paired with stage ids by index. The focus marks are moved under the focused
	/// entity's "wheel" and "ui" children, or hidden when focus is -1.
	/// </summary>
	private void UpdateUI()
	{
		for (int i = 0; i < planetEntity.Length; i++)
		{
			planetEntity[i].Init(gc.stageID[i]);
		}
		if (_focusNum == -1)
		{
			focusMark.gameObject.SetActive(value: false);
			focusMark2.gameObject.SetActive(value: false);
		}
		else
		{
			focusMark.gameObject.SetActive(value: true);
			focusMark2.gameObject.SetActive(value: true);
			focusMark.SetParentAndReset(planetEntity[_focusNum].transform.Find("wheel"));
			focusMark2.SetParentAndReset(planetEntity[_focusNum].transform.Find("ui"));
		}
	}

	/// <summary>
	/// The choice is recorded, the stage constant is set and a map is chosen. Then the flow
	/// direction is set and the FSM is sent "SELECT".
	/// </summary>
	public void ButtonAct_Select(int planetNum)
	{
		if (!ud.GetStageData(gc.stageID[planetNum]).isPlayable)
		{
			ToasterMessage.Instance.SetSimpleMessage(Localization.Get("cantStartPlanet"), "failed");
			return;
		}
		_selectedStage = planetNum;
		DataClass.Instance.userData.lastPlayedStage = planetNum;
		DataClass.Instance.userData.SetFlag("directToPlanetSelect", 1);
		GameData.currentStageConst = ConstData<StageConst>.dict[gc.stageID[planetNum]];
		if (string.IsNullOrEmpty(GameData.currentStageConst.mapID))
		{
			// Random.Range(0, 9) on ints gives 0 to 8, so the key runs from "map-p-01" to
			// "map-p-09".
			GameData.currentMapConst = ConstData<MapConst>.dict["map-p-" + (UnityEngine.Random.Range(0, 9) + 1).ToString("00")];
		}
		else
		{
			GameData.currentMapConst = ConstData<MapConst>.dict[GameData.currentStageConst.mapID];
		}
		if (UITipCampaign.isActived && UITipCampaign.Instance != null)
		{
			UITipCampaign.Instance.ButtonAct_SelectPlanet();
		}
		FsmMain.flowDirect = true;
		GameControl.Instance.currentFsm.SendEvent("SELECT");
	}
}
/// <summary>
/// Forwards to UISub and DataClass and keeps static flags that other code reads.
/// </summary>
public class FsmSub : MonoBehaviour
{
	public static bool isFormationEnter;

	public static int _hangarMode;

	public void StateChange()
	{
		UISub.Instance.StateChange();
	}

	public int GetHangarMode()
	{
		return _hangarMode;
	}

	public void SwitchToHangar()
	{
		// The flag is set before switching so that UISub.BackEvent returns to tab 1 rather than
		// leaving.
		UISub.isSwitchToHangar = true;
		UISub.Instance.ButtonAct_tabSelect(2);
	}

	public void SaveUserData()
	{
		DataClass.Instance.SaveUserData();
	}

	public void EnterFormation()
	{
		isFormationEnter = true;
	}
}
public class MenuBottomSub : MenuAnim
{
	public Transform xAnchor;

	/// <summary>
	/// "main" slides the anchor to x = -530 and "sub" slides it to 0 over 0.2 s. Other names leave
	/// it in place. The base handler always runs.
	/// </summary>
	public override void OnStateChange(string stateName)
	{
		switch (stateName)
		{
		case "main":
			DOTween.Kill(xAnchor);
			xAnchor.DOLocalMoveX(-530f, 0.2f);
			break;
		case "sub":
			DOTween.Kill(xAnchor);
			xAnchor.DOLocalMoveX(0f, 0.2f);
			break;
		}
		base.OnStateChange(stateName);
	}
}
public class UIBottomSub : MonoBehaviour
{
	public GameObject btnAnchor;

	private void OnEnable()
	{
		if (StartFlag.isStart)
		{
			// The buttons are shown only once the "progress" flag is above 1.
			btnAnchor.SetActive(FlagData.GetFlag("progress") > 1);
		}
	}

	public void ButtonAct_Select(int num)
	{
		// The tab is stored before "MANAGE" so that UISub's OnEnable sends the matching tab event.
		UISub.currentTabNum = num;
		GameControl.Instance.currentFsm.SendEvent("MANAGE");
	}

	public void ButtonAct_MissionList()
	{
		MenuProvider.Instance.OverlapMenu("MenuMissionList", "MenuTop");
	}
}
public class UISub : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last UISub awakened is the one other classes reach.
	/// </summary>
	public static UISub Instance;

	public static int currentTabNum;

	public DCTab tabPos;

	public static int shipTabNum;

	private IMenu imenu;

	public static bool isSwitchToHangar;

	private void Awake()
	{
		imenu = GetComponent<IMenu>();
		Instance = this;
	}

	private void OnEnable()
	{
		StateChange();
	}

	/// <summary>
	/// Checks are tried in order. The first closes an open part detail in the hangar assignment
	/// state. The second returns from a hangar reached through SwitchToHangar to tab 1. Otherwise
	/// "BACK" is sent to the FSM.
	/// </summary>
	public void BackEvent()
	{
		if (currentTabNum == 2 && GameControl.Instance.currentFsm.ActiveStateName == "hangarPartAssign" && UIPartsList._stateNum > 0)
		{
			UIPartsList.Instance.ButtonAct_CloseDetail();
		}
		else if (currentTabNum == 2 && isSwitchToHangar)
		{
			ButtonAct_tabSelect(1);
		}
		else
		{
			GameControl.Instance.currentFsm.SendEvent("BACK");
		}
	}

	/// <summary>
	/// Tabs 0 to 4 each send one FSM event. Any other number only moves the tab highlight.
	/// </summary>
	public void StateChange()
	{
		tabPos.TabSelect(currentTabNum);
		switch (currentTabNum)
		{
		case 0:
			GameControl.Instance.currentFsm.SendEvent("PARTS");
			break;
		case 1:
			GameControl.Instance.currentFsm.SendEvent("FORMATION");
			break;
		case 2:
			GameControl.Instance.currentFsm.SendEvent("HANGAR");
			break;
		case 3:
			GameControl.Instance.currentFsm.SendEvent("CREWS");
			break;
		case 4:
			GameControl.Instance.currentFsm.SendEvent("RESOURCES");
			break;
		}
	}

	public void ButtonAct_tabSelect(int num)
	{
		// Ignored until the menu is fully open, state 2. Also ignored when the tab is already
		// current, so repeated taps send no events.
		if (imenu.GetMenuState() >= 2 && num != currentTabNum)
		{
			if (num != 2)
			{
				isSwitchToHangar = false;
			}
			currentTabNum = num;
			StateChange();
		}
	}

	public void StateChangeShipBuild(int num)
	{
		// Skips only when the current tab is 5 and the ship tab is unchanged; otherwise it stores
		// num and reruns StateChange.
		if (currentTabNum != 5 || shipTabNum != num)
		{
			shipTabNum = num;
			StateChange();
		}
	}

	public void ButtonAct_MissionList()
	{
		MenuProvider.Instance.OverlapMenu("MenuMissionList", "MenuTop");
	}
}
/// <summary>
/// Works the same way as MenuSide but slides its two anchors on Z from and to -400.
/// </summary>
public class MenuSurvivalTopInfo : MonoBehaviour, IMenu
{
	public Transform[] anchorTrans;

	public float animTime;

	public float delayTime;

	public Ease easeType;

	private int _menuStateNum;

	public int GetMenuState()
	{
		return _menuStateNum;
	}

	public void Open()
	{
		if (_menuStateNum < 2)
		{
			_menuStateNum = 3;
			DOTween.Kill(anchorTrans[0]);
			DOTween.Kill(anchorTrans[1]);
			anchorTrans[0].SetLocalZ(-400f);
			anchorTrans[1].SetLocalZ(-400f);
			anchorTrans[0].DOLocalMoveZ(0f, animTime).SetEase(easeType);
			anchorTrans[1].DOLocalMoveZ(0f, animTime).SetEase(easeType).SetDelay(delayTime)
				.OnComplete(delegate
				{
					_menuStateNum = 2;
				});
			if (!base.gameObject.activeSelf)
			{
				base.gameObject.SetActive(true);
			}
		}
	}

	public void Close()
	{
		if (_menuStateNum > 1)
		{
			_menuStateNum = 1;
			DOTween.Kill(anchorTrans[0]);
			DOTween.Kill(anchorTrans[1]);
			anchorTrans[0].DOLocalMoveZ(-400f, animTime).SetEase(easeType);
			anchorTrans[1].DOLocalMoveZ(-400f, animTime).SetEase(easeType).SetDelay(delayTime)
				.OnComplete(delegate
				{
					_menuStateNum = 0;
					base.gameObject.SetActive(false);
				});
		}
	}

	public void SwitchState(string stateName)
	{
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
		_menuStateNum = 0;
	}
}
/// <summary>
/// Instance is set in Awake. The private BackEvent sends the back action to the same
/// return-to-title dialog as the pause button.
/// </summary>
public class UIInGamePause : MonoBehaviour
{
	public static UIInGamePause Instance;

	public void Awake()
	{
		Instance = this;
	}

	public void ButtonAct_Pause()
	{
		GameControl.Instance.OpenReturnToTitleDlg();
	}

	private void BackEvent()
	{
		ButtonAct_Pause();
	}
}
