/*
 * Shows one ship type as a model in a carousel slot. Init stores the type id, looks up its
 * constants and starts an asynchronous prefab load. ShipLoad then puts the model under
 * modelAnchor, sets its layer and, when the type is not in unlockedItemList, gives every renderer
 * in it the locked material. Build-complete and unlock events for the same type start the load
 * again.
 */
using System;
using UnityEngine;

public class UIShipBuildEntity : MonoBehaviour
{
	public Transform modelAnchor;
	public TextMesh levelNumText;
	public TextMesh shipNameText;
	public TextMesh shipDescText;
	public TextMesh quantityText;
	private StarShipConst ssc;
	public Material lockedMat;
	public ShipDetailText detailText;
	private string _shipId;

	public void Init(string shipId)
	{
		_shipId = shipId;
		ssc = ConstData<StarShipConst>.dict[_shipId];
		UpdateUI();
	}

	void OnEnable ()
	{
		DataClass.Instance.OnShipBuildComplete.OnAction += OnShipBuildComplete;
		DataClass.Instance.OnShipUnlockComplete.OnAction += OnShipUnlockComplete;
	}

	void OnDisable ()
	{
		DataClass.Instance.OnShipBuildComplete.OnAction -= OnShipBuildComplete;
		DataClass.Instance.OnShipUnlockComplete.OnAction -= OnShipUnlockComplete;
	}

	void OnShipBuildComplete (string shipId)
	{
		// The event carries a built ship's uid, which StarShipData.dict maps to its type id for
		// comparison.
		if(StarShipData.dict[shipId].shipId == _shipId)
		{
			UpdateUI();
		}
	}

	void OnShipUnlockComplete (string id)
	{
		if(id == _shipId)
		{
			UpdateUI();
		}
	}

	public void RefreshUI ()
	{
		UpdateUI();
	}

	private void UpdateUI ()
	{
		ssc.shipPrefabRsc.LoadAsync(ShipLoad,"ship");
	}

	void ShipLoad (string path, object obj)
	{
		try 
		{
			Transform lastShipModel = modelAnchor.FillObject(obj as GameObject);
			// Layer 5 is applied to the whole model hierarchy.
			lastShipModel.SetLayerRrecursively(5);
			if(DataClass.Instance.userData.unlockedItemList.Contains(ssc.id)==false)
			{
				MatChange (lastShipModel, lockedMat);
			}
		} 
		catch 
		{

		}
	}

	/// <summary>
	/// Walks the hierarchy depth first, setting sharedMaterial on every Renderer it finds.
	/// </summary>
	void MatChange (Transform t,Material mat)
	{
		Renderer r = t.GetComponent<Renderer>();
		if(r!=null)
		{
			r.sharedMaterial = mat;
		}
		for(int i = 0;i<t.childCount;i++)
		{
			MatChange (t.GetChild(i),mat);
		}
	}
		

	[Serializable]
	public struct ShipDetailText
	{
		public TextMesh atkText;
		public TextMesh defText;
		public TextMesh evadeText;
		public TextMesh supplyText;
		public TextMesh weaponText;
		public TextMesh addonText;
		public TextMesh thrusterText;
		public TextMesh crewText;

		public void UpdateUI (StarShipConst shipData)
		{
			atkText.text = shipData.atk.ToString();
			defText.text = shipData.def.ToString();
			evadeText.text = shipData.evade.ToString();
			supplyText.text = shipData.reqSupply.ToString();
			weaponText.text = shipData.slotNumWeapon.ToString();
			addonText.text = shipData.slotNumAddon.ToString();
			thrusterText.text = shipData.slotNumThruster.ToString();
			crewText.text = shipData.slotNumCrew.ToString();
		}
	}
}
