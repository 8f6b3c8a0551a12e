/*
 * A list row that shows one ship looked up by its UID. It shows the ship's name, showcase sprite,
 * skill icons, attack, defense, evade and supply values, background and state marker. Init stores
 * the UID and draws the row. While the row is enabled it listens to ship upgrade, repair, build
 * and decoration events and redraws only when the event's id matches its own ship. Its two buttons
 * pass the row itself by SendMessage to _activator, which UIShipAssignList handles in SelectSlot
 * and SelectSlotDetail.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShipListSlotUI : MonoBehaviour
{
	public GameObject _activator;
	public Text nameText;
	public Image shipSpr;
	public Image[] skillSpr;
	public bool displayAssignedMark;
	public DCTab stateMark;
	public GameObject markerGlowObj;
	public GameObject selectMark;
	public Text atkText;
	public Text defText;
	public Text evadeText;
	public Text supplyText;
	public Image bgSprRender;
	public Sprite[] bgSpr;
	
	/// <summary>
	/// Set only by Init; UIShipAssignList compares it against its selected UID to place the select
	/// mark.
	/// </summary>
	[HideInInspector]
	public string _shipUID;
	
	/// <summary>
	/// UpdateUI indexes StarShipData.dict with this UID, so passing a UID that is not in the
	/// dictionary throws KeyNotFoundException.
	/// </summary>
	public void Init( string shipUID, bool isSelect = false )
	{
		_shipUID = shipUID;
		selectMark.SetActive (isSelect);
		UpdateUI ();
	}
	
	/// <summary>
	/// Subscribes the same eight events that OnDisable removes. A row that the list hides while
	/// scrolling therefore stops redrawing, and re-enabling it does not add a second handler.
	/// </summary>
	void OnEnable ()
	{
		DataClass.Instance.OnShipUpgradeComplete.OnAction += OnShipStateChange;
		DataClass.Instance.OnShipUpgradeConfirm.OnAction += OnShipStateChange;
		DataClass.Instance.OnShipUpgradeStart.OnAction += OnShipStateChange;
		DataClass.Instance.OnShipRepairStart.OnAction += OnShipStateChange;
		DataClass.Instance.OnShipRepairComplete.OnAction += OnShipStateChange;
		
		DataClass.Instance.OnShipBuildComplete.OnAction += OnShipStateChange;
		DataClass.Instance.OnShipBuildConfirm.OnAction += OnShipStateChange;
		
		DataClass.Instance.OnShipDecoChange.OnAction += OnShipStateChange;
	}
	
	void OnDisable ()
	{
		DataClass.Instance.OnShipUpgradeComplete.OnAction -= OnShipStateChange;
		DataClass.Instance.OnShipUpgradeConfirm.OnAction -= OnShipStateChange;
		DataClass.Instance.OnShipUpgradeStart.OnAction -= OnShipStateChange;
		DataClass.Instance.OnShipRepairStart.OnAction -= OnShipStateChange;
		DataClass.Instance.OnShipRepairComplete.OnAction -= OnShipStateChange;
		
		DataClass.Instance.OnShipBuildComplete.OnAction -= OnShipStateChange;
		DataClass.Instance.OnShipBuildConfirm.OnAction -= OnShipStateChange;
		
		DataClass.Instance.OnShipDecoChange.OnAction -= OnShipStateChange;
	}
	
	/// <summary>
	/// Every subscribed event reports a ship id, so rows showing other ships ignore it.
	/// </summary>
	void OnShipStateChange ( string id )
	{
		if( id == _shipUID )
			UpdateUI ();
	}
	
	public void SetSelectMark ( bool isSelect )
	{
		selectMark.SetActive (isSelect);
	}
	
	void UpdateUI ()
	{
		StarShipData sData = StarShipData.dict[ _shipUID ];
		StarShipConst sConst = ConstData<StarShipConst>.dict[ sData.shipId ];
		
		// The sprite arrives later through OnShipSprLoad. Until then a reused row keeps the sprite
		// of whatever ship it showed before.
		sConst.shipShowcaseSpr.LoadAsync( OnShipSprLoad, "ships" );
		
		nameText.text = string.IsNullOrEmpty( sData.shipUName )? Localization.Get( sConst.shipDefaultName ): sData.shipUName;
		
		int actualSkillCount = 0;
		List<Sprite> skillList = sData.GetSkillIconList( out actualSkillCount );
		for ( int i = 0; i < skillSpr.Length; i++ )
		{
			// Example: with 2 standard skill icons, actualSkillCount 3 and 4 icons in the list,
			// slots 0 and 1 are green, slot 2 is cyan and slot 3 is yellow. Slots past the icon
			// count are hidden but still get a color.
			skillSpr[i].sprite = i < skillList.Count ? skillList[i] : null;
			skillSpr[i].gameObject.SetActive( skillSpr[i].sprite != null );
			skillSpr[i].color = i < sConst.standardSkillIcons.Length ? Color.green : (i < actualSkillCount ? Color.cyan : Color.yellow);
		}
		
		if (atkText != null)
		{
			atkText.text = sData.GetTotalUIAtk().ToString("0.#");
			// Hull HP at or below 50 (for example 50 or 0) turns the value red. Above 50 it is
			// yellow.
			atkText.color = sData.currentHullHp <= 50 ? Color.red : Color.yellow;
		}
		
		if (defText != null)
		{
			defText.text = sData.GetTotalUIDef().ToString("0.#");
			defText.color = sData.currentHullHp <= 50 ? Color.red : Color.yellow;
		}
		
		if (evadeText != null)
		{
			evadeText.text = sData.GetTotalUIEvade().ToString("0.#");
			evadeText.color = sData.currentHullHp <= 50 ? Color.red : Color.yellow;
		}
		
		if( supplyText != null )
		{
			supplyText.text = sConst.reqSupply.ToString("0.#");
			supplyText.color = Color.yellow;
		}
		
		if( bgSprRender!= null )
		{
			// A ship in Standby with hull HP 0 takes neither branch's background, because the
			// switch below has no Standby case, so its background keeps its previous sprite.
			if( sData.state == ShipState.Standby && sData.currentHullHp > 0 )
			{
				markerGlowObj.SetActive(false);
				stateMark.TabSelect(-1);
				
				// The assigned background appears only when displayAssignedMark is set and the
				// ship has a position in the user's current fleet.
				if( displayAssignedMark && sData.formationPos[DataClass.Instance.userData.currentFleetNum.Val] != IntVector2.noPoint )
					bgSprRender.sprite = bgSpr[1];
				else
					bgSprRender.sprite = bgSpr[0];
			}
			else
			{
				switch( sData.state )
				{
				case ShipState.Upgrade:
				case ShipState.UpgradComplete:
				case ShipState.Building:
				case ShipState.BuildingComplete:
					bgSprRender.sprite = bgSpr[3];
					break;
				case ShipState.Repair:
					bgSprRender.sprite = bgSpr[2];
					break;
				}
			}
		}
		
		// Runs whether or not bgSprRender exists. Tab 0 marks work in progress, 1 finished work, 2
		// repair, and -1 clears the marker.
		switch ( sData.state )
		{
		case ShipState.Standby:
			markerGlowObj.SetActive(false);
			stateMark.TabSelect(-1);
			break;
			
		case ShipState.Upgrade:
		case ShipState.Building:
			markerGlowObj.SetActive(true);
			stateMark.TabSelect(0);
			break;
			
		case ShipState.UpgradComplete:
		case ShipState.BuildingComplete:
			markerGlowObj.SetActive(true);
			stateMark.TabSelect(1);
			break;
			
		case ShipState.Repair:
			markerGlowObj.SetActive(true);
			stateMark.TabSelect(2);
			break;
		}
	}
	
	/// <summary>
	/// Any exception here is swallowed. A loaded object that is not a Sprite becomes null through
	/// the "as" cast.
	/// </summary>
	void OnShipSprLoad (string path, UnityEngine.Object spr)
	{
		try
		{
			shipSpr.sprite = spr as Sprite;
			shipSpr.SetNativeSize ();
		}
		catch
		{
		}
	}
	
	public void ButtonAct_Detail ()
	{
		// SendMessage finds the receiver by method name, so renaming SelectSlotDetail or
		// SelectSlot on the activator silently stops these buttons.
		_activator.SendMessage( "SelectSlotDetail", this );
	}
	
	public void ButtonAct_Select ()
	{
		_activator.SendMessage( "SelectSlot", this );
	}
}
