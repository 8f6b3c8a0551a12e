/*
 * Shows a confirmation panel for a ship. Static Init stores the ship data, blueprint number, bonus
 * type and callback before the panel is enabled. OnEnable then plays a sound and fills the text
 * fields from that data and the ship's constant record, and the ship model loads asynchronously
 * into modelAnchor. Open plays a pop-in scale tween followed by a scaling, fading effect sprite.
 * ButtonActSelect runs the stored callback and asks MenuProvider to destroy the panel.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MenuShipConfirm : MonoBehaviour, IMenu {
	public TextMesh shipNameText;
	public TextMesh weaponText;
	public TextMesh addonText;
	public TextMesh thrusterText;
	public TextMesh crewText;
	public TextMesh atkText;
	public TextMesh defText;
	public TextMesh evadeText;
	public TextMesh supplyText;
	public Transform modelAnchor;
	
	/// <summary>
	/// Static so Init can be called before the panel object exists; UpdateUI reads these values
	/// when the object is enabled.
	/// </summary>
	public static StarShipData _shipData;
	public static System.Action _callback;
	
	public GameObject blueprintAnchor;
	public MeshFilter blueprintMeshFilter;
	public Mesh[] blueprintMesh;
	public static int _bonusType = -1;
	public static float _bonusRatio = 1.0f;
	/// <summary>
	/// Zero hides the blueprint area, and values from 1 upward select blueprintMesh[value - 1].
	/// </summary>
	public static int _bluePrintNum = 0;
	public DCTab bonusTypeTab;

	public bool isInstanceDlg;
	
	[Serializable]
	public struct AnimProperty
	{
		public Transform anchor;	// subAnchor of menu's anchor  
		public Vector3 anchorStartScale;
		public Transform effect;	

		[HideInInspector]			
		public SpriteRenderer effectRenderer;
		public Color effecStartColor;
		public Color effectEndColor;
		public Vector3 effectEndScale;
		public float sTime;			// duration of start scale tweener 
		public float eTime;			// duration of end effect scale tweener 
		public Ease popEase;
		public Ease effectEase;
		public Ease ColorEase;
	}
	
	public AnimProperty animProp;

	private Sequence animSeq;
	
	private int _menuStateNum;
	
	public int GetMenuState()
	{
		return _menuStateNum;
	}
	
	public void Open()
	{
		// Killing the previous sequence keeps two pop animations from fighting over the same
		// transforms when Open is called twice.
		if(animSeq != null)	animSeq.Kill();
		
		animProp.effectRenderer	= animProp.effect.GetComponent<SpriteRenderer>();
		
		animSeq = DOTween.Sequence();
		
		animProp.anchor.localScale = animProp.anchorStartScale;
		
		animProp.effectRenderer.color = animProp.effecStartColor;
		animProp.effect.localScale = Vector3.one;
		// The effect is reset to its start colour and unit scale and then hidden, so it only
		// appears once the anchor pop is done.
		animProp.effect.gameObject.SetActive(false);
		
		// SetUpdate(true) runs the sequence on unscaled time, so the pop still plays while the
		// time scale is zero.
		animSeq.Append(animProp.anchor.DOScale(1f,animProp.sTime)).SetEase(animProp.popEase).AppendCallback(()=>animProp.effect.gameObject.SetActive(true)).SetUpdate(true);	
		// The effect's scale and its colour fade are joined, so both run together over eTime.
		animSeq.Append(animProp.effect.DOScale(animProp.effectEndScale,animProp.eTime)).SetEase(animProp.effectEase).Join(animProp.effectRenderer.DOColor(animProp.effectEndColor,animProp.eTime)).SetEase(animProp.ColorEase);

		animSeq.OnComplete(()=> animProp.effect.gameObject.SetActive(false));
		
		animSeq.Play();
		
		// Activating the object triggers OnEnable, which refreshes the texts from the static data.
		if(!gameObject.activeSelf)	gameObject.SetActive(true);
	}
	
	public void Close()
	{
		// An instanced dialog is destroyed, while one with isInstanceDlg false is only hidden.
		if(isInstanceDlg)
			Destroy(gameObject);
		else
			gameObject.SetActive(false);
	}
	
	public void SwitchState(string stateName)
	{
	
	}
	
	public static void Init(StarShipData shipData, int bluePrintNum, int bonusType, System.Action callback) {
		_bluePrintNum = bluePrintNum;
		_bonusType = bonusType;
		_shipData = shipData;
		_callback = callback;
	}
	
	void OnEnable() {
		DCUtility.soundPopAtOrigin("levelUp");
		
		UpdateUI();
	}
	
	void UpdateUI() {
		if (_bluePrintNum == 0) blueprintAnchor.SetActive(false);
		else {
			bonusTypeTab.TabSelect(_bonusType);
			
			blueprintAnchor.SetActive(true);
			blueprintMeshFilter.mesh = blueprintMesh[_bluePrintNum - 1];
		}
		
		StarShipConst shipConst = ConstData<StarShipConst>.dict[_shipData.shipId];
		// A user-set name wins, and a null or empty one falls back to the localized default name.
		shipNameText.text = string.IsNullOrEmpty(_shipData.shipUName) ?  Localization.Get(shipConst.shipDefaultName) : _shipData.shipUName;
		weaponText.text = _shipData.weaponList.Count.ToString();
		addonText.text = _shipData.addonList.Count.ToString();
		thrusterText.text = _shipData.thrusterList.Count.ToString();
		crewText.text = _shipData.crewList.Count.ToString();
		// Stats show base plus blueprint boost with at most one decimal. For the chosen bonus type
		// the boost is also appended in lime, so atk 12 with boost 1.5 reads 13.5(+1.5).
		atkText.text = (shipConst.atk + _shipData.bprintBoostAtk).ToString("0.#");
		if (_bonusType == (int)BluePrintBonusType.ATK)	atkText.text += string.Format("<color=lime>(+{0:0.#})</color>", _shipData.bprintBoostAtk);
		defText.text = (shipConst.def + _shipData.bprintBoostDef).ToString("0.#");
		if (_bonusType == (int)BluePrintBonusType.DEF)	defText.text += string.Format("<color=lime>(+{0:0.#})</color>", _shipData.bprintBoostDef);
		evadeText.text = (shipConst.evade + _shipData.bprintBoostEvade).ToString("0.#");
		if (_bonusType == (int)BluePrintBonusType.EVADE)	evadeText.text += string.Format("<color=lime>(+{0:0.#})</color>", _shipData.bprintBoostEvade);
		
		supplyText.text = shipConst.reqSupply.ToString();
		
		shipConst.shipPrefabRsc.LoadAsync(LoadObjLocked, null);
	}
	
	public void ButtonActSelect(int selectNum) {
		// The callback is optional; when it is null the panel is still destroyed.
		if (_callback != null) _callback();
		MenuProvider.Instance.DestroyMenu(transform);
	}
	
	void LoadObjLocked(string path, UnityEngine.Object obj) {
		try {
			// Any exception here is swallowed, so a model without a SizeNormal component is left
			// unnormalized instead of breaking the panel.
			Transform model = modelAnchor.FillObject(obj as GameObject);
			model.SetLayerRrecursively(5);
			
			model.GetComponent<SizeNormal>().SetNormalSize();
		}
		catch {
		}
	}
}
