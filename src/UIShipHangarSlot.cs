/*
 * Shows one hangar ship as a card: its name, level, description, a 3D model loaded asynchronously,
 * and a state tab with running timers for upgrade, repair or build. Init binds the ship and draws
 * it. While enabled, the slot listens to DataClass ship events and redraws itself when an event's
 * ship UID matches its own. Each redraw requests the model only while _isModelLoaded is false.
 * LoadObj then tints the model by state or, for a ship in any other state, fits its weapons and
 * thrusters. The button handlers start a repair, open time-skip dialogs, or confirm a finished
 * upgrade or build.
 */
using UnityEngine;

public class UIShipHangarSlot : MonoBehaviour {

		public Transform modelAnchor ;
	
		public TextMesh levelText , nameText , descText  , hullDamageText ;

		public Transform hullDamageGauge ;
	
		public DCTab stateTab ;
	
		private StarShipData  _shipData ;
		private StarShipConst _shipConst ;


	public Material upgradeMat ;
	public Material buildMat ;
	public Material repairMat ;

	/// <summary>
	/// Set to false by Init and by each matching state change, so the next UpdateUI requests the
	/// model again; LoadObj sets it back to true.
	/// </summary>
	private bool _isModelLoaded;

	public bool isDebug ;


	public UITimeGauge upgradeTimer ;
	public UITimeGauge repairTimer  ;
	public UITimeGauge buildTimer  ;

	Transform _model;
	
	
	
	/// <summary>
	/// Every subscription here has a matching removal in OnDisable; adding an event to one list but
	/// not the other leaves the two out of step.
	/// </summary>
	void OnEnable () {

		//messages if ship's state is changed
		DataClass.Instance.OnShipUpgradeStart.OnAction +=	OnShipStateChange ;
		DataClass.Instance.OnShipUpgradeComplete.OnAction+=	OnShipStateChange ;
		DataClass.Instance.OnShipUpgradeConfirm.OnAction +=	OnShipStateChange ;
	
		DataClass.Instance.OnShipRepairStart.OnAction +=	OnShipStateChange ;
		DataClass.Instance.OnShipRepairComplete.OnAction+=OnShipStateChange ;
		
		DataClass.Instance.OnShipBuildComplete.OnAction +=	OnShipStateChange ;
		DataClass.Instance.OnShipBuildConfirm.OnAction +=	OnShipStateChange ;
		DataClass.Instance.OnShipDecoChange.OnAction +=	OnShipStateChange ;
	
	}

	void OnDisable () {
			
		DataClass.Instance.OnShipUpgradeStart.OnAction -=	OnShipStateChange ;
		DataClass.Instance.OnShipUpgradeComplete.OnAction-=	OnShipStateChange ;
		DataClass.Instance.OnShipUpgradeConfirm.OnAction -=	OnShipStateChange ;
		
		DataClass.Instance.OnShipRepairStart.OnAction -=	OnShipStateChange ;
		DataClass.Instance.OnShipRepairComplete.OnAction-=OnShipStateChange ;

		DataClass.Instance.OnShipBuildComplete.OnAction -=	OnShipStateChange ;
		DataClass.Instance.OnShipBuildConfirm.OnAction -=	OnShipStateChange ;

		DataClass.Instance.OnShipDecoChange.OnAction -=	OnShipStateChange ;
		
	}


		/// <summary>
		/// Must run before anything is drawn, since UpdateUI returns at once while _shipConst is
		/// null.
		/// </summary>
		public void Init(StarShipData shipData){
		_isModelLoaded = false;

		_shipData  = shipData ;
		_shipConst = ConstData<StarShipConst>.dict[shipData.shipId];
		
		
		UpdateUI() ;
		
	}

		/// <summary>
		/// Events for other ships are ignored. The ship data is looked up again in
		/// StarShipData.dict by UID rather than reusing the held object. The model flag is reset so
		/// the model is reloaded with the material for the new state.
		/// </summary>
		public void OnShipStateChange(string shipUID){

		if(_shipData != null && shipUID == _shipData.shipUId){
			_shipData  = StarShipData.dict[shipUID] ;
			_shipConst = ConstData<StarShipConst>.dict[_shipData.shipId];


			_isModelLoaded = false;

			RefreshUI();
		}
	}

	public void RefreshUI(){
		UpdateUI();
	}

		void UpdateUI(){

		if(_shipConst == null) return ;

		UserData ud = DataClass.Instance.userData ;


		if(levelText != null){//ship.upgradeLevel
			// The level is shown one-based: a build level of 0 displays as "1".
			levelText.text = (BuildTreeConst.GetBuildLevel(_shipConst.id)+1)+"";
		}
		
		if(nameText != null){
			// A custom ship name takes priority; otherwise the localized default name is used in
			// upper case.
			nameText.text = string.IsNullOrEmpty(_shipData.shipUName) ? Localization.Get(_shipConst.shipDefaultName).ToUpper() : _shipData.shipUName;
		}

		if(descText != null ){
			descText.text = Localization.Get(_shipConst.shipDesc) ;
		}

		if(!_isModelLoaded){
			_shipConst.shipPrefabRsc.LoadAsync(LoadObj);
		}

		

		// The state tab shows only when the hangar's _stateNum is 0; any other value hides it,
		// which matches what StateChange does.
		if(UIShipHangarAdv._stateNum == 0 ){

			// Tab indices: 0 hull damage, 1 upgrade, 2 repair, 3 upgrade done, 4 building, 5 build
			// done, -1 none.
			switch(_shipData.state){
				case ShipState.Standby :
					// Hull HP is read as a percentage: at 70 the text reads 70% and the gauge
					// scales to 0.7 in X; at 100 or above the tab is hidden.
					if(_shipData.currentHullHp < 100 ){
						stateTab.TabSelect(0);
							hullDamageText.text = string.Format("{0} : <color=yellow>{1}%</color>" ,Localization.Get("hullDamage").ToUpper() ,_shipData.currentHullHp );
							hullDamageGauge.SetLocalScaleX( _shipData.currentHullHp / 100f );
						}else{
							stateTab.TabSelect(-1);
						}
					break;
				
				case ShipState.Upgrade :
					stateTab.TabSelect(1);
					
					// Timer keys are the state prefix plus the ship UID and must match the key
					// given to TimerBuildRecord.AddTimer, as Action_Repair does for "repair-".
					// With no record, the timer is left as it was.
					BuildRecordData timeRecUpgrade = TimerBuildRecord.GetTimerRecord("upgrade-"+_shipData.shipUId);
					
					if(timeRecUpgrade != null){
						upgradeTimer.InitWithBuildRecord(timeRecUpgrade);
					}
					
					break;
				
				
				case ShipState.UpgradComplete :
					stateTab.TabSelect(3);
					break;
				
				case ShipState.Repair :
					stateTab.TabSelect(2);
					BuildRecordData timeRecRepair = TimerBuildRecord.GetTimerRecord("repair-"+_shipData.shipUId);
					
					if(timeRecRepair != null){
						repairTimer.InitWithBuildRecord(timeRecRepair);
					}
					
					break;
				
				case ShipState.Building :
					stateTab.TabSelect(4);

					BuildRecordData timeRecBuild = TimerBuildRecord.GetTimerRecord("build-"+_shipData.shipUId);
					if(timeRecBuild != null){
						buildTimer.InitWithBuildRecord(timeRecBuild);
					}
					
					break;
				
				case ShipState.BuildingComplete :
					stateTab.TabSelect(5);
					break;
			}

			
		}else{
			stateTab.TabSelect(-1);
		}
		
	}


	/// <summary>
	/// Callback for the async model load. The model is placed under modelAnchor, moved to the UI
	/// layer and sized. Ships in build, upgrade or repair states get one material over every
	/// renderer; other ships get a material manager plus fitted weapons and thrusters.
	/// </summary>
	private void LoadObj(string path, Object obj ){
        try   {
            _isModelLoaded = true ;
            _model = modelAnchor.FillObject(obj as GameObject);
            _model.SetLayerRrecursively("UI");
            _model.GetComponent<SizeNormal>().SetNormalSize();
            
            
            if(_shipData.state == ShipState.BuildingComplete || _shipData.state == ShipState.Building){
                // A sortingOrder of 0 is above the -10000 sentinel, so it is also written to each
                // renderer.
                MatChange( _model , buildMat , 0 );
            }
            else if(_shipData.state == ShipState.UpgradComplete || _shipData.state == ShipState.Upgrade) {
                MatChange( _model , upgradeMat , 0 );
            }else if(_shipData.state == ShipState.Repair){
                MatChange( _model , repairMat , 0 );
            }else {
                _model.gameObject.AddComponent<PlayerShipMatManage>();

                UpdateWeapon();
                UpdateThruster();


            }

        }catch{

		}
	}


	/// <summary>
	/// Repair-type ships and ships with no launcher prefab path get no weapons, and the model must
	/// already be loaded.
	/// </summary>
	public void UpdateWeapon()
	{
		//in case of repair

		if(string.IsNullOrEmpty(_shipConst.shipLauncherPrefabRsc.path) || _shipConst.shipType == StarShipType.ShipRepair){
			return ;
		}
	
		if(_model == null ){
			return ;
		}
		//remove original launcher
		Transform launcherRoom;
		
		Launcher launcher = null ;
		
		// Walks only the direct children of the model: every child named launcherRoom is emptied,
		// and the first child carrying a Launcher component is kept for reuse.
		for(int i =  0 ; i < _model.childCount ; i++){
			launcherRoom = _model.GetChild(i);
			
			if(launcherRoom.name == "launcherRoom"){
				launcherRoom.Clear();
			}
			
			if(launcher == null) launcher = launcherRoom.gameObject.GetComponent<Launcher>();
		}
		
		//metatransition base is different.
		if(launcher == null){
			

			// Without an existing Launcher, the launcher prefab is loaded synchronously, parented
			// to the model with a reset transform, and its Launcher is used.
			GameObject obj = (GameObject) GameObject.Instantiate(_shipConst.shipLauncherPrefabRsc.Load() as GameObject);
			
			obj.transform.SetParentAndReset(_model);
			
			launcher = obj.GetComponent<Launcher>();
		}
		
		launcher.SettingLauncher(_shipData.weaponList, true);
	}



	/// <summary>
	/// Empties any direct child named engineRoom, then reuses or adds the EngineControl on the
	/// model before setting the thrusters from the ship's list.
	/// </summary>
	public void UpdateThruster(){

		if(_model == null ){
			return ;
		}

		Transform engineRoom;
		//remove original engine
		for(int i=0; i < _model.childCount; i++){
			engineRoom =_model.GetChild(i);
			
			if(engineRoom.name == "engineRoom"){
				engineRoom.Clear();
			}
		}
		
		EngineControl engine = _model.gameObject.GetComponent<EngineControl>();
		
		if(engine == null){
			engine = _model.gameObject.AddComponent<EngineControl>();
		}
		
		engine.SettingThruster(_shipData.thrusterList, true);
	}



	/// <summary>
	/// A num of 0 redraws the card, which also restores the state tab; any other number only hides
	/// the tab.
	/// </summary>
	public void StateChange(int num = 0 ){
		if(num == 0) {
			if(_shipData != null){
				UpdateUI();
			}
		}else {
			stateTab.TabSelect( -1 );
		}
	}




	/// <summary>
	/// Applies mat as the shared material to t and all its descendants, recursively. The default
	/// sortingOrder of -10000 means sorting is left untouched; any larger value is written to each
	/// renderer.
	/// </summary>
	private void MatChange(Transform t , Material mat , int sortingOrder = -10000) {
		Renderer r = t.GetComponent<Renderer>() ;
		if(r != null ) {
			r.sharedMaterial = mat ;
			
			if(sortingOrder > -10000){
				r.sortingOrder = sortingOrder ;
			}
		}
		for(int i = 0 ; i < t.childCount ; i ++ ) {
			MatChange ( t.GetChild(i) , mat , sortingOrder);
		}
	}



	/// <summary>
	/// Only a standby ship can start a repair. The duration is (100 - hull HP) * 60, the same
	/// figure later given to AddTimer: at 70 HP that is 30 * 60 = 1800.
	/// </summary>
	public void ButtonAct_Repair(){
		if(_shipData == null || _shipData.state != ShipState.Standby ) return ;

		MenuDialogue menu = ((GameObject)MenuProvider.Instance.InstanceMenu("MenuDialogue" , "UIAnchor").gameObject).GetComponent<MenuDialogue>() ;
		menu.Init(string.Format( Localization.Get("rapairTimeDesc").ToUpper(), DCUtility.GetTimeString((100-_shipData.currentHullHp) * 60 , 0)) ,Localization.Get("yes").ToUpper() , Localization.Get("no").ToUpper() , Action_Repair);
	}

	/// <summary>
	/// Only choice 0, the first (yes) button, proceeds. Firing OnShipRepairStart makes this slot
	/// redraw with the repair tab, and the model reload paints it with repairMat.
	/// </summary>
	private void Action_Repair(int selectNum){
		if(selectNum > 0 ) return ;

		UserData ud = DataClass.Instance.userData;

		_shipData.state = ShipState.Repair ;
		// The start time is stored as an OLE Automation date taken from local time.
		_shipData.repairStartTime.Val = System.DateTime.Now.ToOADate();
		
		TimerBuildRecord.AddTimer("repair-"+_shipData.shipUId , (100-_shipData.currentHullHp) * 60 , "RepairCompleteShip" );

		DataClass.Instance.OnShipRepairStart.doAction(_shipData.shipUId);

		DCUtility.soundPopAtOrigin("repair");
		
		UIShipHangarAdv._isChange = true ;
		
	}

	
	/// <summary>
	/// Each skip button checks the matching state, then opens the time-skip dialog on the timer
	/// record stored under that state's key.
	/// </summary>
	public void ButtonAct_UpgradeSkip(){
		
		if(_shipData == null || _shipData.state != ShipState.Upgrade ) return ;
		
		MenuDialogueTimeSkip menu = ((GameObject)MenuProvider.Instance.InstanceMenu("MenuDialogueTimeSkip" , "UIAnchor").gameObject).GetComponent<MenuDialogueTimeSkip>();
		
		menu.Init(TimerBuildRecord.GetTimerRecord("upgrade-"+_shipData.shipUId));
		
		
	}
	
	public void ButtonAct_RepairSkip(){
		
		if(_shipData == null || _shipData.state != ShipState.Repair ) return ;
		
		MenuDialogueTimeSkip menu = ((GameObject)MenuProvider.Instance.InstanceMenu("MenuDialogueTimeSkip" , "UIAnchor").gameObject).GetComponent<MenuDialogueTimeSkip>();
		
		menu.Init(TimerBuildRecord.GetTimerRecord("repair-"+_shipData.shipUId));
		
		
	}

	/// <summary>
	/// Plays the upgrade effect and sound at the model anchor before handing the confirmation to
	/// DataClass.
	/// </summary>
	public void ButtonAct_UpgradeConfirm(){

		GameObject obj = DCResourceProvider.Load<GameObject>("eff-shipUpgrade");

		DCUtility.soundPopAtOrigin("upgrade");
					
		Instantiate( obj , modelAnchor.position , modelAnchor.rotation );
		DataClass.Instance.UpgradeComfirmShip(_shipData.shipUId);
		
	}
	
	public void ButtonAct_BuildSkip(){
		
		if(_shipData == null || _shipData.state != ShipState.Building ) return ;
		
		MenuDialogueTimeSkip menu = ((GameObject)MenuProvider.Instance.InstanceMenu("MenuDialogueTimeSkip" , "UIAnchor").gameObject).GetComponent<MenuDialogueTimeSkip>();
		
		menu.Init(TimerBuildRecord.GetTimerRecord("build-"+_shipData.shipUId));
		
		
	}
	
	public void ButtonAct_BuildConfirm(){

		GameObject obj = DCResourceProvider.Load<GameObject>("eff-shipUpgrade");
		DCUtility.soundPopAtOrigin("upgrade");
		Instantiate( obj , modelAnchor.position , modelAnchor.rotation );
		DataClass.Instance.BuildConfirmShip(_shipData.shipUId);
		
	}

}
