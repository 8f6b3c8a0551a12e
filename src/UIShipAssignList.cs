/*
 * A scrolling, filterable list of the user's ships for assigning them to the current fleet
 * formation. Init registers the instance, builds cached per-category lists, draws the rows,
 * restores the last selected ship and subscribes to formation, fleet-number, selection and filter
 * events. GetFilteredList picks a cached list, and UpdateUI lays out pooled ShipListSlotUI rows
 * for it. UpdateSelectMark marks the selected row, scrolls it into view and sets the detail and
 * assign buttons. AssignShip puts the selected ship into the current fleet, and Update hides rows
 * scrolled outside the top and bottom markers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class UIShipAssignList : MonoBehaviour
{
	public static UIShipAssignList Instance;
	/// <summary>
	/// Static, so the selection outlives this object. Init restores it through SelectSlotByUID.
	/// </summary>
	public static string _selectedShipUID;
	
	/// <summary>
	/// Rebuilt by UpdateListCollect. GetFilteredList returns these lists themselves.
	/// </summary>
	private struct ListCollect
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
	private ListCollect listcollect;
	
	public static DCAction<string> OnShipSelect;
	
	/// <summary>
	/// Row height in content units. Example: with 125, row 2 sits at y 312.5 and 10 ships make the
	/// content 1250 tall.
	/// </summary>
	public float columnSize = 125f;
	
	public Transform	listTopPoint;
	public Transform	listBottomPoint;
	public GameObject shipListSlotSrc;
	/// <summary>
	/// These three lists are filled together in UpdateUI, so index i refers to the same row in
	/// each. Update relies on that.
	/// </summary>
	public List<ShipListSlotUI> shipListSlot;
	public List<GameObject> shipListSlotObj;
	public List<Transform> shipListSlotTrans;
	public ScrollRect scroll;
	public Transform contentsAnchor;
	List<StarShipData> _shipList;
	
	public DCTab assignBtnTab;
	public GameObject detailBtnObj;
	
	/// <summary>
	/// Lists must be built before UpdateUI, because UpdateUI reads them through GetFilteredList.
	/// Subscriptions are added here and removed in OnDisable, so a re-enabled list needs Init again
	/// to listen.
	/// </summary>
	public void Init ()
	{
		Instance = this;
		
		detailBtnObj.SetActive (false);
		assignBtnTab.TabSelect (-1);
		
		UpdateListCollect ();
		UpdateUI ();
		SelectSlotByUID( _selectedShipUID );
		
		DataClass.Instance.OnFormationChange.OnAction += OnFormationChange;
		DataClass.Instance.userData.currentFleetNum.OnValChangeNoAction += OnFormationNumChange;
		
		UIFormation.OnShipSelect.OnAction += OnShipSelected;
		UIShipHangarFilter.OnFilterChange.OnAction += OnFilterChange;
	}
	
	void OnDisable ()
	{
		DataClass.Instance.OnFormationChange.OnAction -= OnFormationChange;
		DataClass.Instance.userData.currentFleetNum.OnValChangeNoAction -= OnFormationNumChange;
		
		UIFormation.OnShipSelect.OnAction -= OnShipSelected;
		UIShipHangarFilter.OnFilterChange.OnAction -= OnFilterChange;
	}
	
	/// <summary>
	/// Each list is sorted by shipId, then filtered. A shipId missing from the const dictionary
	/// throws. formationPos indices 0 to 2 become fleet lists 1 to 3.
	/// </summary>
	public void UpdateListCollect ()
	{
		List<StarShipData> all = DataClass.Instance.userData.shipList;
		
		listcollect.laserList = all.OrderBy( pair => pair.shipId ).Where
		(
			pair =>
			{
				return ConstData<StarShipConst>.dict[ pair.shipId ].techType == TechType.TechLaser;
			} 
		).ToList();
		
		listcollect.missileList = all.OrderBy( pair => pair.shipId ).Where
		(
			pair =>
			{
				return ConstData<StarShipConst>.dict[ pair.shipId ].techType == TechType.TechMissile;
			} 
		).ToList();
		
		listcollect.pulseList = all.OrderBy( pair => pair.shipId ).Where
		(
			pair =>
			{
				return ConstData<StarShipConst>.dict[ pair.shipId ].techType == TechType.TechPulse;
			} 
		).ToList();
		
		listcollect.defenseList = all.OrderBy( pair => pair.shipId ).Where
		(
			pair =>
			{
				return ConstData<StarShipConst>.dict[ pair.shipId ].techType == TechType.TechDefense;
			} 
		).ToList();
		
		listcollect.specialList = all.OrderBy( pair => pair.shipId ).Where
		(
			pair =>
			{
				return ConstData<StarShipConst>.dict[ pair.shipId ].techType == TechType.TechSpecial;
			} 
		).ToList();
		
		listcollect.fleet1List = all.OrderBy( pair => pair.shipId ).Where
		(
			pair =>
			{
				return pair.formationPos[0] != IntVector2.noPoint;
			} 
		).ToList();
		
		listcollect.fleet2List = all.OrderBy( pair => pair.shipId ).Where
		(
			pair =>
			{
				return pair.formationPos[1] != IntVector2.noPoint;
			} 
		).ToList();
		
		listcollect.fleet3List = all.OrderBy( pair => pair.shipId ).Where
		(
			pair =>
			{
				return pair.formationPos[2] != IntVector2.noPoint;
			} 
		).ToList();
	}
	
	/// <summary>
	/// A new filter clears the selection before redrawing.
	/// </summary>
	void OnFilterChange ( int num )
	{
		_selectedShipUID = null;
		UpdateUI ();
		UpdateSelectMark (  );
	}
	
	/// <summary>
	/// -1 means the current hangar filter. Filter 0 and any unlisted value return the full,
	/// unsorted user ship list.
	/// </summary>
	public List<StarShipData> GetFilteredList ( int filter = -1 )
	{
		if( filter == -1 )
			filter = UIShipHangarFilter._filterNum;
		
		switch ( filter )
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
			return DataClass.Instance.userData.shipList;
		}
	}
	
	void OnFormationChange ( int num )
	{
		UpdateListCollect ();
		UpdateUI ();
		UpdateSelectMark ();
	}
	
	/// <summary>
	/// Switching fleets rebuilds the lists and takes the selection from UIFormation's current
	/// choice.
	/// </summary>
	void OnFormationNumChange ( int num )
	{
		UpdateListCollect ();
		_selectedShipUID = UIFormation.Instance.GetCurrentSelectedShipUID();
		UpdateUI ();
		UpdateSelectMark ();
	}
	
	/// <summary>
	/// Redraws the list and the selection mark.
	/// </summary>
	void OnBuildComplete ( string id )
	{
		UpdateUI ();
		UpdateSelectMark ();
	}
	
	void UpdateUI ()
	{
		UserData uData = DataClass.Instance.userData;
		
		_shipList = GetFilteredList ();

		// The pool only grows. Example: 7 ships and 4 rows adds 3 rows, while 2 ships later just
		// hides rows 2 to 6.
		for ( int i = _shipList.Count - shipListSlot.Count; i > 0; i-- )
		{
			GameObject obj = Instantiate ( shipListSlotSrc ) as GameObject;
			obj.transform.SetParentAndReset( contentsAnchor, true, true, true );
			shipListSlot.Add( obj.GetComponent<ShipListSlotUI>() );
			shipListSlotObj.Add( obj.gameObject );
			shipListSlotTrans.Add( obj.transform );
		}
		
		for ( int i = 0; i < shipListSlot.Count; i++ )
		{
			if( i < _shipList.Count )
			{
				shipListSlot[i].gameObject.SetActive( true );
				// Each row is centered half a row height into its slot.
				shipListSlot[i].transform.GetComponent<RectTransform>().anchoredPosition = new Vector2( 0f, (float)(i + 0.5f)*columnSize ); 
				shipListSlot[ i ].Init( _shipList[ i ].shipUId, false );
			}
			else
				shipListSlot[i].gameObject.SetActive( false );
		}
		
		// The content is sized so the scroll range covers every row.
		contentsAnchor.GetComponent<RectTransform>().sizeDelta = new Vector2( contentsAnchor.GetComponent<RectTransform>().sizeDelta.x, _shipList.Count * columnSize );
	}
	
	void OnShipSelected ( string id )
	{
		_selectedShipUID = id;
		UpdateSelectMark ();
	}
	
	/// <summary>
	/// selectShipNum is the selected ship's index in the full user ship list, not the filtered one.
	/// It stays -1 if the ship is not found.
	/// </summary>
	void UpdateSelectMark ()
	{
		UserData uData = DataClass.Instance.userData;
		
		int selectShipNum = -1;
		if( DataClass.Instance.userData.shipList.Count == 0 )
			return;
		
		List<StarShipData> allPair = DataClass.Instance.userData.shipList;
		for ( int i = 0; i < allPair.Count; i++ )
		{
			if( allPair[i].shipUId == _selectedShipUID )
			{
				selectShipNum = i;
				break;
			}
		}
		
		int selectSlotNum = -1;
		for ( int i = 0; i < shipListSlot.Count; i++ )
		{
			// Only an active row counts for scrolling, but the select mark is set on every row.
			if( shipListSlot[ i ]._shipUID == _selectedShipUID && shipListSlot[i].gameObject.activeSelf )
				selectSlotNum = i;
			
			shipListSlot[ i ].SetSelectMark( shipListSlot[ i ]._shipUID == _selectedShipUID );
		}
		
		UIShipHangarAdv._selectNum = selectShipNum;
		
		if( selectSlotNum >= 0 && selectSlotNum < shipListSlot.Count )
		{
			// Positions are compared in this object's local space. Example: topPos 300 and slotPos
			// 350 move the content by 300-350-62 = -112, leaving the row at 238. Zeroing the
			// velocity stops ScrollRect inertia from moving it back.
			float topPos = this.transform.InverseTransformPoint( listTopPoint.position ).y;
			float botPos = this.transform.InverseTransformPoint( listBottomPoint.position ).y;
			float slotPos = this.transform.InverseTransformPoint( shipListSlot[selectSlotNum].transform.position ).y;
			
			if( slotPos > topPos )
			{
				scroll.velocity = Vector3.zero;
				contentsAnchor.localPosition = new Vector3( contentsAnchor.localPosition.x, contentsAnchor.localPosition.y + topPos - slotPos - 62f );
			}
			else if( slotPos < botPos )
			{
				scroll.velocity = Vector3.zero;
				contentsAnchor.localPosition = new Vector3( contentsAnchor.localPosition.x, contentsAnchor.localPosition.y + botPos - slotPos + 62f );
			}
		}
		
		// No selection hides both buttons. A standby ship outside the current fleet gets the
		// assign tab 0, a busy ship gets detail only, and an assigned ship gets tab 1. A UID
		// missing from the dictionary also falls to that last case. Each tip shows once, after
		// "formation-01" is set, because its flag is then set to 1.
		if( string.IsNullOrEmpty( _selectedShipUID ) )
		{
			detailBtnObj.SetActive ( false );
			assignBtnTab.TabSelect ( -1 );
		}
		else if ( StarShipData.dict.ContainsKey( _selectedShipUID ) && StarShipData.dict[ _selectedShipUID ].formationPos [ DataClass.Instance.userData.currentFleetNum.Val ] == IntVector2.noPoint )
		{
			StarShipData sData = StarShipData.dict[ _selectedShipUID ];
			if( sData.state == ShipState.Standby  )
			{
				detailBtnObj.SetActive ( true );
				assignBtnTab.TabSelect ( 0 );
				
				if( FlagData.GetFlag( "formation-01" ) > 0 && FlagData.GetFlag( "formation-02" ) == 0 )
				{
					MenuProvider.Instance.OpenTip( "tip-formation-02" );
					FlagData.SetFlag( "formation-02", 1 );
				}
			}
			else
			{
				detailBtnObj.SetActive ( true );
				assignBtnTab.TabSelect ( -1 );
			}
		}
		else
		{
			detailBtnObj.SetActive ( true );
			assignBtnTab.TabSelect ( 1 );
			
			if( FlagData.GetFlag( "formation-01" ) > 0 && FlagData.GetFlag( "formation-03" ) == 0 )
			{
				MenuProvider.Instance.OpenTip( "tip-formation-03" );
				FlagData.SetFlag( "formation-03", 1 );
			}
		}
	}
	
	/// <summary>
	/// Reached by SendMessage from a row. It opens the hangar at the ship's index in the full user
	/// ship list.
	/// </summary>
	void SelectSlotDetail ( ShipListSlotUI slot )
	{
		if( string.IsNullOrEmpty( slot._shipUID ) )
			return;
		
		UserData uData = DataClass.Instance.userData;
		for ( int i = 0; i < uData.shipList.Count; i++ )
		{
			if ( uData.shipList[ i ].shipUId == slot._shipUID )
			{
				UIShipHangarAdv._selectNum = i;
				GameControl.Instance.currentFsm.SendEvent( "TO_HANGAR" );
				break;
			}
		}
	}
	
	/// <summary>
	/// Raises the shared selection event first, then updates this list's own marks.
	/// </summary>
	void SelectSlot ( ShipListSlotUI slot )
	{
		if( string.IsNullOrEmpty( slot._shipUID ) )
			return;
		
		OnShipSelect.doAction ( slot._shipUID );
		OnShipSelected ( slot._shipUID );
	}
	
	void SelectSlotByUID ( string uID )
	{
		if( string.IsNullOrEmpty( uID ) )
			return;
		
		OnShipSelect.doAction ( uID );
		OnShipSelected ( uID );
	}
	
	public void ButtonAct_AssignShip ()
	{
		AssignShip( _selectedShipUID );
	}
	
	/// <summary>
	/// Only ButtonAct_AssignShip calls this, with _selectedShipUID, so an already assigned standby
	/// ship raises a null selection. A full fleet shows the ship-limit dialog. A successful
	/// auto-assign raises OnFormationChange, which also rebuilds this list. A failed one shows the
	/// area-limit dialog. The other states do nothing.
	/// </summary>
	void AssignShip ( string shipUID )
	{
		if( string.IsNullOrEmpty( shipUID ) )
			return;
		
		StarShipData sData = StarShipData.dict[ shipUID ];
		UserData uData = DataClass.Instance.userData;
		
		switch ( sData.state )
		{
		case ShipState.Standby:
			if( sData.formationPos [uData.currentFleetNum.Val] != IntVector2.noPoint )
			{
				if( _selectedShipUID == shipUID )
					OnShipSelect.doAction( null );
				else
					OnShipSelect.doAction( shipUID );
			}
			else if( uData.GetFormationShipNum () >= uData.playerLevel.GetShipLimitsForLevel () )
			{
				MenuDialogue menuDialogue = MenuProvider.Instance.InstanceMenu( "MenuSimpleDialogue", "UIAnchor" ).GetComponent<MenuDialogue>();
				menuDialogue.Init ( Localization.Get("shipLimitDesc").ToUpper(), Localization.Get( "close" ).ToUpper(), Localization.Get( "close" ).ToUpper(), null );
			}
			else if( uData.AutoAssignToFormation ( shipUID, uData.currentFleetNum.Val ) )
			{
				UIFormation._isChange = true;
				DCUtility.soundPopAtOrigin( "build", false );
				DataClass.Instance.OnFormationChange.doAction ( uData.currentFleetNum.Val );
				if( UIFormation.Instance != null )
					UIFormation.Instance.SelectShipByID( sData.shipUId );
			}
			else
			{
				MenuDialogue menuDialogue = MenuProvider.Instance.InstanceMenu( "MenuSimpleDialogue", "UIAnchor" ).GetComponent<MenuDialogue>();
				menuDialogue.Init ( Localization.Get("areaLimit").ToUpper(), Localization.Get( "close" ).ToUpper(), Localization.Get( "close" ).ToUpper(), null );
			}
			break;
			
		case ShipState.Upgrade:
			
			break;
		case ShipState.UpgradComplete:
			
			break;
		case ShipState.Repair:
			
			break;
		}
	}
	
	/// <summary>
	/// Unlike SelectSlotDetail, the index here is the position in the current filtered list, or -1
	/// when the selected ship is not in it.
	/// </summary>
	public void ButtonAct_Detail ()
	{
		FsmSub._hangarMode = 0;
		int selectShipNum = -1;
		List<StarShipData> allShip = GetFilteredList();
		for ( int i = 0; i < allShip.Count; i++ )
		{
			if( allShip[i].shipUId == _selectedShipUID )
			{
				selectShipNum = i;
				break;
			}
		}
		
		UIShipHangarAdv._selectNum = selectShipNum;
		GameControl.Instance.currentFsm.SendEvent( "TO_HANGAR" );
	}
	
	/// <summary>
	/// Only the first _shipList.Count rows are checked. UpdateUI keeps at least that many rows in
	/// the pool, so the indices stay valid. Rows more than 7 units outside the top or bottom
	/// markers are hidden, and rows back inside are shown.
	/// </summary>
	void Update ()
	{
		if( _shipList == null || _shipList.Count == 0 )
			return;
		
		if( shipListSlot == null || shipListSlot.Count == 0 )
			return;
		
		for ( int i = 0; i < _shipList.Count; i++ )
		{
			if( shipListSlotTrans[i].position.y > listTopPoint.position.y + 7f || shipListSlotTrans[i].position.y < listBottomPoint.position.y - 7f )
			{
				if( shipListSlotObj[ i ].activeSelf )
					shipListSlotObj[ i ].SetActive( false );
			}
			
			if( shipListSlotTrans[i].position.y <= listTopPoint.position.y + 7f )
			{
				if( shipListSlotTrans[i].position.y >= listBottomPoint.position.y - 7f && !shipListSlotObj[ i ].activeSelf )
					shipListSlotObj[ i ].SetActive( true );
			}
		}
	}
}
