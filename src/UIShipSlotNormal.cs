/*
 * Shows the selected ship's fleet status and slot fill counts, and handles placing, removing,
 * retiring or upgrading that ship. It redraws on hangar page changes and on changes to the current
 * fleet number. It tells the hangar through onFormationChange when the ship's placement changes.
 */
using UnityEngine;

public class UIShipSlotNormal : MonoBehaviour {

	public GameObject anchor ;

	public TextMesh weaponText ,addonText , thrustText , crewText ;

	public DCTabSelect stateTab ;

	private UserData ud ;
	private StarShipData _shipData ;
	private StarShipConst _shipConst ;

	void Awake(){
		ud = DataClass.Instance.userData ;
	}

	void OnEnable () {
		UIShipHangar.onPageChange.OnAction += UpdateUI ;
		DataClass.Instance.userData.currentFleetNum.OnValChange += OnFormationChange ;

		UpdateUI();
	}

	void OnDisable () {
		UIShipHangar.onPageChange.OnAction -= UpdateUI ;
		DataClass.Instance.userData.currentFleetNum.OnValChange -= OnFormationChange ;
	}

	void OnFormationChange(int num){
		UpdateUI ();
	}
	
	void UpdateUI () {

		// Fetches the user data again if it was not yet available when Awake ran.
		if( ud == null){
			ud =DataClass.Instance.userData ;
		}

		//have ship
		if(ud.shipList.Count > 0){
			anchor.SetActive( true );
			int shipNum = ud.GetFormationShipNum( ud.currentFleetNum.Val );
			
			
			_shipData = ud.shipList[UIShipHangar._selectNum];
			_shipConst = ConstData<StarShipConst>.dict[_shipData.shipId];
			
			
			// A noPoint position in the current fleet means the ship is not placed. Tab 1 shows
			// when the assigned count has reached the limit, tab 2 when there is still room, and
			// tab 0 when the ship is placed.
			if(_shipData.formationPos[ud.currentFleetNum.Val ] == IntVector2.noPoint ) {
				int assignedShipNum = ud.GetFormationShipNum( -1 );
				int limitShipNum = ud.playerLevel.GetShipLimitsForLevel(-1);
				
				stateTab.TabSelect(assignedShipNum >= limitShipNum ? 1 : 2 ) ;
				
				
			}else{
				//assigned
				stateTab.TabSelect(0);
			}
			
			
			// Each row reads filled/total, for example 2/3 for two weapons in three slots.
			weaponText.text = string.Format("{0}/{1}" , _shipData.GetFilledSlotCount( PartsSlotType.Weapon ),  _shipConst.slotNumWeapon );
			addonText.text = string.Format("{0}/{1}" , _shipData.GetFilledSlotCount( PartsSlotType.Addon ),  _shipConst.slotNumAddon );
			thrustText.text = string.Format("{0}/{1}" , _shipData.GetFilledSlotCount( PartsSlotType.Thruster ),  _shipConst.slotNumThruster );
			crewText.text = string.Format("{0}/{1}" , _shipData.GetFilledSlotCount( PartsSlotType.Crew ),  _shipConst.slotNumCrew );
			
			
		}else{
			anchor.SetActive( false ) ;
		}
	}


	public void ButtonAct_RemoveShip(){
		
		
		_shipData.formationPos[ud.currentFleetNum.Val] = IntVector2.noPoint ;
			
		UpdateUI();	
		
		UIShipHangar.onFormationChange.doAction();

	}
	
	public void ButtonAct_AssignShip(){
			
		// If AutoAssignToFormation returns false, the area-limit dialog is shown instead.
		if(ud.AutoAssignToFormation(ud.shipList[UIShipHangar._selectNum].shipUId , ud.currentFleetNum.Val)){
			
			DCUtility.soundPopAtOrigin("build");
			
			UpdateUI();
			UIShipHangar.onFormationChange.doAction();
		}else{
			MenuDialogue menu = ((GameObject)MenuProvider.Instance.InstanceMenu("MenuSimpleDialogue" , "UIAnchor").gameObject).GetComponent<MenuDialogue>() ;
			menu.Init( Localization.Get("areaLimit").ToUpper() ,  Localization.Get("close").ToUpper() , Localization.Get("close").ToUpper());
		}
		
	}

	public void ButtonAct_RetireShip(){
		
		MenuDialogue menu = ((GameObject)MenuProvider.Instance.InstanceMenu("MenuDialogue" , "UIAnchor").gameObject).GetComponent<MenuDialogue>() ;
		menu.Init(Localization.Get("retireDesc").ToUpper(),Localization.Get("yes").ToUpper() , Localization.Get("no").ToUpper() , Action_RetireShip);
	}
	
	private void Action_RetireShip(int selectNum){
		
		// Choice 1, the "no" button, cancels the retirement.
		if(selectNum == 1 ) 	return ; 
		
		
		ud.shipList.RemoveAt(UIShipHangar._selectNum);
		
		// Keeps the selection in range: removing index 2 of three ships leaves two and selects
		// index 1. Removing the last ship gives -1, and the anchor is hidden.
		UIShipHangar._selectNum = Mathf.Min( UIShipHangar._selectNum , ud.shipList.Count - 1 );
		
		UIShipHangar.Instance.Reinit();
		
		//not exist any ship
		anchor.SetActive( ud.shipList.Count > 0 );

		
	}


	public void ButtonAct_partAssign(){

		

	}

	public void ButtonAct_Upgrade(){
		UIShipUpgrade shipUpgrade = ((GameObject)MenuProvider.Instance.InstanceMenu("MenuShipUpgrade" , "UIAnchor").gameObject).GetComponent<UIShipUpgrade>() ;
		shipUpgrade.Init( _shipData ) ;
	}


}
