/*
 * Collects a ship's mount points and instantiates parts onto them. GrabPoint must run first, since
 * the Attach and PopPtc methods index its two lists by pos. Attached parts are parented with their
 * transform reset, optionally moved to a layer, and registered with a ShipMatManager on the same
 * object when one exists. The PopPtc methods spawn a small assign or remove effect at a chosen
 * point.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttachPointContainer : MonoBehaviour {
	public  List<Transform> thrusterPoint;
	public  List<Transform> weaponPoint;
	
	public void GrabPoint ()
	{
		// Existing lists are reused and cleared, so calling GrabPoint again replaces earlier
		// entries rather than adding duplicates.
		if(thrusterPoint == null)
		{
			thrusterPoint = new List<Transform>();
		}
		else
		{
			thrusterPoint.Clear ();
		}

		if(weaponPoint == null)
		{
			weaponPoint = new List<Transform>();
		}
		else
		{
			weaponPoint.Clear ();
		}
		
		Transform t = this.transform;
		
		for ( int i = 0 ; i < t.childCount ; i ++ )
		{
			Transform child = t.GetChild(i);
			
			// Only direct children are checked, and inactive ones are skipped, so a point's index
			// depends on which siblings were active at the time of the call.
			if (child.name == "engineRoom" && child.gameObject.activeSelf)
				thrusterPoint.Add( child );
			else if (child.name == "launcherRoom" && child.gameObject.activeSelf)
				weaponPoint.Add( child );
		}
	}
	
	public Transform AttachThruster (GameObject obj, int pos,string layerID = null)
	{
		Transform eng = Instantiate(obj).transform;
		// pos must be below thrusterPoint.Count, or the list indexer throws
		// ArgumentOutOfRangeException.
		eng.SetParentAndReset(thrusterPoint[pos],true,true,true);

	    // A null or empty layerID keeps the prefab's own layers.
	    if (!string.IsNullOrEmpty(layerID))
	    {
	        eng.SetLayerRrecursively(layerID);
	    }
        
		ShipMatManager p = GetComponent<ShipMatManager>();
		if(p != null)
			p.AppendRenderer(eng);
		
		return eng;
	}
	
	public Transform AttachWeapon (GameObject obj, int pos,string layerID = null)
	{
		Transform wep = Instantiate(obj).transform;
		wep.SetParentAndReset(weaponPoint[pos],true,true,true);

	    if (!string.IsNullOrEmpty(layerID))
	    {
	        wep.SetLayerRrecursively(layerID);
	    }
        
        ShipMatManager p = GetComponent<ShipMatManager>();
		if(p != null)
			p.AppendRenderer(wep);

		return wep;
	}

    public void PopPtcThrusterPoint(int pos,bool isAssingn = true)
    {
        GameObject pre = DCResourceProvider.Load<GameObject>(isAssingn ? "partAssign" : "partRemove");
        Transform ptcTr = Instantiate(pre).transform;
        ptcTr.SetParent(transform);
        ptcTr.position = thrusterPoint[pos].position;
        ptcTr.rotation = thrusterPoint[pos].rotation;
        // After copying the point's rotation, the local X angle is lowered by 90 degrees; the
        // weapon version does not do this.
        ptcTr.localEulerAngles = new Vector3(ptcTr.localEulerAngles.x - 90f,
            ptcTr.localEulerAngles.y, ptcTr.localEulerAngles.z);

        // Set after parenting, so 0.025 is relative to this object's scale.
        ptcTr.localScale = Vector3.one * 0.025f;

    }

    public void PopPtcWeaponPoint(int pos, bool isAssingn = true)
    {
        GameObject pre = DCResourceProvider.Load<GameObject>(isAssingn ? "partAssign" : "partRemove");
        Transform ptcTr = Instantiate(pre).transform;
        ptcTr.SetParent(transform);
        ptcTr.position = weaponPoint[pos].position;
        ptcTr.rotation = weaponPoint[pos].rotation;
      
        ptcTr.localScale = Vector3.one * 0.025f;

    }
}
