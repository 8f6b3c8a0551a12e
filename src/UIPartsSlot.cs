/*
 * Draws one cell of a parts list: the part icon, the owned count and a state tab. It also acts as
 * a drag source and a drop target. `Init` stores the part id and assigned mark and calls
 * `UpdateUI`, which hides the cell for an empty id and otherwise loads the icon asynchronously and
 * picks a state. A drag claims the static `UIDragDropManage` fields with the group "bottomParts",
 * moves the icon with the pointer, then releases. A drop coming from "topParts" detaches that
 * hangar slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIPartsSlot : MonoBehaviour, IDragHandler, IDropHandler, IBeginDragHandler, IEndDragHandler
{
	public UIPartsList partsListUI;

	public GameObject _activator;

	[HideInInspector]
	public string _partsId;

	public TextMesh quantityText;
	public SpriteRenderer partsSpr;
	Transform partsSprTrans;
	/// <summary>
	/// Read in Awake. Dragging raises it by 50, and it is restored on enable and when the drag
	/// ends.
	/// </summary>
	int sprSortingOrder;

	public DCTab stateTab;

	public GameObject assignMark;

	public UIShipHangarAdv shipHangar;

	/// <summary>
	/// Cleared in OnEnable so a drag cut short by disabling does not carry over.
	/// </summary>
	private bool isDrag = false;

	void OnEnable()
	{
		isDrag = false;

		partsSpr.sortingOrder = sprSortingOrder;

		DataClass.Instance.OnPartsBuildComplete.OnAction += this.OnPartsBuildComplete;
	}
	
	void OnDisable()
	{
		DataClass.Instance.OnPartsBuildComplete.OnAction -= this.OnPartsBuildComplete;
	}

	void Awake()
	{
		sprSortingOrder = partsSpr.sortingOrder;
		partsSprTrans = partsSpr.transform;
	}

	private void OnPartsBuildComplete(string partsName)
	{
		if(_partsId == partsName)
		{
			UpdateUI();
		}
	}
	
	public void Init(string partsID, bool isAssinged = false)
	{
		_partsId = partsID;

		if(assignMark != null)
			assignMark.SetActive(isAssinged);

		UpdateUI();
	}

	void UpdateUI()
	{
		var userData = DataClass.Instance.userData;

		if(string.IsNullOrEmpty(_partsId))
		{
			// Deactivating also runs OnDisable, which removes the build-complete handler.
			gameObject.SetActive(false);
			return;
		}
		else
		{
			gameObject.SetActive(true);
		}
		
		var partsConst = ConstData<PartsConst>.dict[_partsId];

		partsConst.partsIconRsc.LoadAsync(OnSpriteLoaded, "parts");
		if(userData.unlockedItemList.Contains(_partsId))
		{
			// Tab 0 while a build is pending, -1 otherwise.
			if(userData.GetBuildCount(_partsId) > 0)
			{
				stateTab.TabSelect(0);
			}
			else
			{
				stateTab.TabSelect(-1);
			}

			partsSpr.color = Color.white;

			// The icon is drawn at 30% alpha when none are owned, whether the count entry is
			// missing or at or below zero.
			if(!userData.itemCountDict.ContainsKey(_partsId))
				partsSpr.color = new Color(1,1,1,0.3f);
			
			else if(userData.itemCountDict[_partsId] <= 0)
				partsSpr.color = new Color(1,1,1,0.3f);
			else
				partsSpr.color = Color.white;
			
			quantityText.text = userData.GetItemCount(_partsId).ToString();
		}
		else
		{
			quantityText.text = string.Empty;
			
			partsSpr.color = Color.black;
			
			// Tab 2 when the part can be unlocked now, otherwise tab 1.
			if(partsConst.unlockCond.IsUnlockable() && userData.IsPrevItemUnlocked(_partsId))
			{
				stateTab.TabSelect(2);
			}
			else
			{
				var techConst = ConstData<TechConst>.dict[partsConst.techType.ToString()];
				
				stateTab.TabSelect(1);
			}
		}
	}

	private void OnSpriteLoaded(string path, UnityEngine.Object spr)
	{
		try {
			// `as` yields null for anything that is not a `Sprite`, which clears the icon.
			partsSpr.sprite = spr as Sprite;
		} catch {
			
		}
	}
	
	public void ButtonAct_Select()
	{
		// Notifies the list, the activator through `SendMessage("SelectSlot")`, or both, whichever
		// is set.
		if(partsListUI != null)
			partsListUI.SelectSlot(this);

		if(_activator != null)
			_activator.SendMessage("SelectSlot", this);
	}

	public void OnDrop(PointerEventData eventData)
	{
		if(string.IsNullOrEmpty(UIDragDropManage.dragFromID))
			return;

		// Only drags that start from the top group are handled here.
		if(UIDragDropManage.dragFromGroup == "topParts")
		{
			shipHangar.DetachParts(UIDragDropManage.dragFromIndex);
		}
	}

	void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
	{

		// Ignored while another drag is in progress. A drag starts only for a part with an owned
		// count above zero.
		if(!string.IsNullOrEmpty(UIDragDropManage.dragFromID))
			return;
		
		if(string.IsNullOrEmpty(_partsId))
			return;

		if(!DataClass.Instance.userData.itemCountDict.ContainsKey(_partsId))
			return;

		if(DataClass.Instance.userData.itemCountDict[_partsId] <= 0)
			return;

		DCUtility.SoundPopAtOrigin("slotDrag");

		UIDragDropManage.CalcDragPosOffset("UIAnchor");

		UIDragDropManage.dragFromID = _partsId;

		UIDragDropManage.dragFromGroup = "bottomParts";

		isDrag = true;

		partsSpr.sortingOrder = sprSortingOrder + 50;
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		if(!isDrag)
			return;

		// Keeps the icon 30 pixels above the pointer.
		Vector3 dragPos = Input.mousePosition + Vector3.up * 30f;

		partsSprTrans.position = UIDragDropManage.GetDragOffsetedPos(dragPos);
	}
	
	public void OnEndDrag(PointerEventData eventData)
	{
		if(string.IsNullOrEmpty(UIDragDropManage.dragFromID))
			return;

		// Only the slot that began the drag may end it.
		if(UIDragDropManage.dragFromID != _partsId)
			return;

		if(!isDrag)
			return;

		isDrag = false;

		UIDragDropManage.ReleaseTarget();

		partsSprTrans.localPosition = Vector3.zero;

		partsSpr.sortingOrder = sprSortingOrder;
	}
}
