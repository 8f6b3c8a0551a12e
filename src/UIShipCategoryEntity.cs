/*
 * One category button. On enable, once StartFlag.isStart is set, it shows the tree's localized
 * name and the tech icon of the tree's first ship, and loads that ship's model. Tapping the button
 * passes it to UIShipCategory.
 */
using UnityEngine;
using System;

public class UIShipCategoryEntity : MonoBehaviour {
	public string baseShipId;	// Base ship Id selectable in ship category
	
	public Transform modelAnchor;
	public SpriteRenderer techTypeSprite;
	public TextMesh shipNameText;
	
	public UIShipCategory _activator;
	
	void OnEnable() {
		if (!StartFlag.isStart) return;
		UpdateUI();
	}

	void UpdateUI() {
		StarShipConst baseShipConst = ConstData<StarShipConst>.dict[ConstData<BuildTreeConst>.dict[baseShipId].buildTreeList[0].myId];
		
		TechConst techConst = ConstData<TechConst>.dict[baseShipConst.techType.ToString()];
		
		techTypeSprite.sprite = techConst.techIconSprite;
		
		shipNameText.text = Localization.Get(ConstData<BuildTreeConst>.dict[baseShipId].buildName).ToUpper();
		
		baseShipConst.shipPrefabRsc.LoadAsync(ShipLoad, "ship");
	}
	
	public void ButtonAct_Select() {
		_activator.SelectSlot(this);
	}
	
	void ShipLoad(string path, object obj) {
		// Errors while placing the loaded model are swallowed, leaving the slot without a model.
		try {
			Transform model = modelAnchor.FillObject(obj as GameObject);
			model.SetLayerRrecursively(5);
		}
		catch {
		}
	}
}
