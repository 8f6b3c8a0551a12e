/*
 * Draws one ship slot for a weapon, addon, thruster or crew member and lets it take part in
 * drag-and-drop. Init hides the slot for a null ID, shows a plus sprite for an empty ID, or loads
 * the part or crew icon asynchronously. Dragging a filled slot records its ID, index and the group
 * "topParts" in the shared UIDragDropManage fields. The slot under the drop reads those fields and
 * asks UIShipHangarAdv to assign a part, assign a crew member, or swap two slots.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems; 


public class UIShipPartsSlot : MonoBehaviour , IDragHandler , IDropHandler , IBeginDragHandler , IEndDragHandler  {

	
	public UIShipSlotAssign shipAssign ;

	public GameObject _activator ;

	public TextMesh specText , nameText;


	public SpriteRenderer partsSprite ;


	private Transform partsSprTrans ;

	public bool isDragDropAvailable = false ;
	
	public PartsSlotType partsType = PartsSlotType.Weapon ;
	public string _partsId ;

	/// <summary>
	/// The sorting order set in the scene, restored after a drag has lifted the sprite.
	/// </summary>
	int sprSortingOrder ;

	[HideInInspector]
	public int _slotIndex ;

	public UIShipHangarAdv shipHangar ;



	private bool isDrag = false  ;


	void Awake(){
		sprSortingOrder = partsSprite.sortingOrder;
		partsSprTrans = partsSprite.transform;
	}

	public void ButtonAct_Select(){

		shipAssign.OpenSlotAssignMenu(this);
	
	}


	/// <summary>
	/// Forwards this slot to the activator's SelectSimpleSlot method by message; nothing happens if
	/// there is no activator.
	/// </summary>
	public void ButtonAct_selectSimpleSlot(){
		if(_activator != null){
			_activator.SendMessage("SelectSimpleSlot" , this );
		}
	}
	public void ButtonAct_selectFullSlot(){
		if(_activator != null){
			_activator.SendMessage("SelectFullSlot" , this );
		}
	}
	

	/// <summary>
	/// Resets the drag state so that a slot disabled mid-drag comes back at rest.
	/// </summary>
	void OnEnable(){

		isDrag = false ;
		partsSprite.sortingOrder = sprSortingOrder;
	
	}



	//will be called from parentClass
	public void Init(string partsID , int index){
		//index :index in slot , this recognition is needed for drag swap or assign.
		
		_partsId = partsID;
		_slotIndex = index ;

		// Null and empty mean different things: null hides the slot, while an empty string shows
		// it as a free slot.
		if(partsID == null){
			gameObject.SetActive(false);
		}else if(string.IsNullOrEmpty(partsID)){
			//empty , nothing
			gameObject.SetActive(true);

			partsSprite.sprite = SpriteProvider.GetSprite("partsPlus");

			specText.text = string.Empty ;

			if(nameText != null ){
				nameText.text = string.Empty ;
			}
		}else {
			gameObject.SetActive(true);

			if(partsType != PartsSlotType.Crew ){
				PartsConst pd = ConstData<PartsConst>.dict[partsID] ;

				// A part whose slot type differs from this slot is logged and not drawn.
				if(pd.slotType != partsType){
					DCLog.Log("Not matched type parts");
					return ;
				}

				if(nameText != null ){
					nameText.text = string.Empty ;
				}

				pd.partsIconRsc.LoadAsync(OnSpriteLoadEnd , "parts");
				
			}else{

				if(partsType != PartsSlotType.Crew ){
					DCLog.Log("Not matched type parts");
					return ;
				}

				CrewData cd = CrewData.dict[partsID] ;
				CrewConst csd = ConstData<CrewConst>.dict[cd.crewId] ;
					
				if(nameText != null ){
					if(!string.IsNullOrEmpty(cd.crewUname)){
						nameText.text = cd.GetShortName() ;
					}else{
						nameText.text = string.Empty ;
					}
				}
				// A placeholder sprite is shown until the crew icon finishes loading.
				partsSprite.sprite = SpriteProvider.GetSprite(partsType == PartsSlotType.Crew ? "crew" : "parts" );
				
				csd.crewIconRsc.LoadAsync(OnSpriteLoadEnd );
			}


			specText.text = string.Empty ;
		}
	}



	void OnSpriteLoadEnd(string path, Object spr ){
		try  {
			Sprite loadedSpr = spr as Sprite ;
			
			partsSprite.sprite = loadedSpr ;
		}catch{
		}
	}



	/// <summary>
	/// Dropping requires isDragDropAvailable and a drag in progress. Parts and crew dragged from
	/// the bottom lists are assigned to this index. A slot dragged from the top is swapped with
	/// this one, unless it holds the same ID.
	/// </summary>
	public void OnDrop(PointerEventData eventData)
	{
		if(!isDragDropAvailable){
			return ;
		}

		//what is dragged ?
		if(string.IsNullOrEmpty(UIDragDropManage.dragFromID)){
			//nothing dragged
			return ;
		}

		//effect
		GameObject eff = DCResourceProvider.Load<GameObject>("eff-slotDrop2");

		//parts dragged from bottom
		if( UIDragDropManage.dragFromGroup == "bottomParts"){
			
			Instantiate( eff , transform.position , Quaternion.identity );
			DCUtility.SoundPopAtOrigin("slotDrop");
			shipHangar.AssignParts(_slotIndex , UIDragDropManage.dragFromID);

		//crew assign
		}else if(UIDragDropManage.dragFromGroup == "bottomCrews"){


			

			Instantiate( eff , transform.position , Quaternion.identity );
			DCUtility.SoundPopAtOrigin("yesSir");
			shipHangar.AssignCrew(_slotIndex , UIDragDropManage.dragFromID);

		//drag parts in top-inventory
		}else if(UIDragDropManage.dragFromGroup == "topParts" && !string.IsNullOrEmpty(UIDragDropManage.dragFromID) && UIDragDropManage.dragFromID  != _partsId  ){

			

			Instantiate( eff , transform.position , Quaternion.identity );

			//crewSound
			if(CrewData.dict.ContainsKey(_partsId)){
				DCUtility.SoundPopAtOrigin("yesSir");
			}else{
				DCUtility.SoundPopAtOrigin("slotDrop");
			}

			shipHangar.SwitchParts(UIDragDropManage.dragFromIndex , _slotIndex );

		}
	}


	/// <summary>
	/// A drag starts only when no drag is already recorded and this slot holds something.
	/// </summary>
	void IBeginDragHandler.OnBeginDrag(PointerEventData eventData){

		if(!isDragDropAvailable){
			return ;
		}


		//if there is already dragged parts.
		if(!string.IsNullOrEmpty(UIDragDropManage.dragFromID)){
			return ;
		}

		//this parts is empty-slot.
		if(string.IsNullOrEmpty(_partsId)){
			return ;
		}

		DCUtility.SoundPopAtOrigin("slotDrag");

		UIDragDropManage.CalcDragPosOffset("UIAnchor" );

		UIDragDropManage.dragFromID = _partsId ;
		UIDragDropManage.dragFromIndex = _slotIndex;
		UIDragDropManage.dragFromGroup = "topParts" ;
		isDrag = true ;

		// The sprite is raised by 50 so the dragged icon draws over the neighbouring slots.
		partsSprite.sortingOrder = sprSortingOrder + 50;
	}
	
	public void OnDrag(PointerEventData eventData){
		if(!isDragDropAvailable || !isDrag){
			return ;
		}

		// The sprite follows the mouse 30 screen pixels higher, shifted by the offset computed
		// when the drag started.
		partsSprTrans.position = UIDragDropManage.GetDragOffsetedPos( Input.mousePosition +  Vector3.up * 30 );
	}
	
	public void OnEndDrag(PointerEventData eventData){
		if(!isDragDropAvailable || !isDrag){
			return ;
		}

		isDrag = false ;

		UIDragDropManage.ReleaseTarget();

		// The sprite snaps back into its slot; any move of the part happens through the drop
		// target.
		partsSprTrans.localPosition = Vector3.zero ;

		partsSprite.sortingOrder = sprSortingOrder;
	}
}
