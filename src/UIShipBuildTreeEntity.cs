/*
 * One node of the build tree. Init uses the user data to decide whether the ship is unlocked (0),
 * unlockable (1) or blocked (2). UpdateUI then shows the matching tab and background, plus either
 * the build level or the required tech icon and level. Tapping the node forwards it to the owning
 * UIShipBuildTree.
 */
using UnityEngine;

public class UIShipBuildTreeEntity : MonoBehaviour {
	public int treeNum;
	
	public Sprite[] bgSpriteType;					// Deciding BuildObject's spriteType
	public SpriteRenderer bgSprite;
	
	// UnlockedBuildEntity
	public TextMesh levelText;
	
	// LockedBuildEntity 
	public SpriteRenderer reqTechSprite;
	public TextMesh reqTechText;
	
	public DCTab stateTab;
	
	string _shipId;
	int _stateNum;	// 0 : CanBuild 1 : Unlockable 2 : LevelnotEnough
	
	public UIShipBuildTree _activator;
	
	public void Init(string shipId) {
		_shipId = shipId;
		
		UserData userData = DataClass.Instance.userData;
		
		if (userData.unlockedItemList.Contains(shipId))
			_stateNum = 0;
		else if (ConstData<StarShipConst>.dict[shipId].unlockCond.IsUnlockable() && userData.IsPrevItemUnlocked(shipId))
			_stateNum = 1;
		else _stateNum = 2;
		
		UpdateUI();
	}
	
	void UpdateUI() {
		StarShipConst shipConst = ConstData<StarShipConst>.dict[_shipId];
		stateTab.TabSelect(_stateNum);
		
		switch (_stateNum) {
		case 0:
			bgSprite.sprite = bgSpriteType[0];
			int buildLv = BuildTreeConst.GetBuildLevel(_shipId);
			// The displayed level is one-based, so a GetBuildLevel of 0 shows 1.
			levelText.text = (buildLv + 1).ToString();
			break;
			
		case 1:
			// Unlockable and blocked nodes share the second background sprite.
			bgSprite.sprite = bgSpriteType[1];
			break;
			
		case 2:
			bgSprite.sprite = bgSpriteType[1];
		
			TechConst techConst = ConstData<TechConst>.dict[shipConst.techType.ToString()];
		
			reqTechSprite.sprite = techConst.techIconSprite;
			
			reqTechText.text = shipConst.unlockCond.GetReqLevel(shipConst.techType).ToString();
			
			break;
		}
	}
	
	public void ButtonAct_Select() {
		_activator.SelectSlot(this);
	}
}
