/*
 * Builds the ordered starship list after the const data has loaded. It picks entries out of the
 * dictionary by id prefix, sorts each group by key, joins the groups in a fixed order and fills
 * the per-category lists on StarShipConst. It then marks loading as done, optionally logs the
 * result and destroys its own GameObject, so each loader runs once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;// ToList 메소드를 사용하기 위해 선언합니다.

public class StarShipConstLoader : ConstDataLoader<StarShipConst> {
    public override void LoadComplete () 
    {
        // 1. 리스트가 없으면 만들어 준다.
        if(ConstData<StarShipConst>.list == null) {
            // Ensures callers get an empty list rather than null when the dictionary is missing.
            ConstData<StarShipConst>.list = new List<StarShipConst>();
        }

        // 2. 재정렬
        if(ConstData<StarShipConst>.dict != null) {
            // 2.1 id 값을 기준으로 정렬
            List<StarShipConst> sLaser =  ConstData<StarShipConst>.dict.OrderBy(pair => pair.Key).Where(pair => pair.Value.id.IndexOf("s-laser") ==  0).Select(pair => pair.Value).ToList();
            // Each group keeps the entries whose id begins with the prefix (IndexOf == 0), in key
            // order; ids that match no prefix end up in no list.
            List<StarShipConst> sMissile =  ConstData<StarShipConst>.dict.OrderBy(pair => pair.Key).Where(pair => pair.Value.id.IndexOf("s-missile") ==  0).Select(pair => pair.Value).ToList();
            List<StarShipConst> sPulse =  ConstData<StarShipConst>.dict.OrderBy(pair => pair.Key).Where(pair => pair.Value.id.IndexOf("s-pulse") ==  0).Select(pair => pair.Value).ToList();
            List<StarShipConst> sIon =  ConstData<StarShipConst>.dict.OrderBy(pair => pair.Key).Where(pair => pair.Value.id.IndexOf("s-ion") ==  0).Select(pair => pair.Value).ToList();
            List<StarShipConst> sNuclear =  ConstData<StarShipConst>.dict.OrderBy(pair => pair.Key).Where(pair => pair.Value.id.IndexOf("s-nuclear") ==  0).Select(pair => pair.Value).ToList();
            List<StarShipConst> sEmp =  ConstData<StarShipConst>.dict.OrderBy(pair => pair.Key).Where(pair => pair.Value.id.IndexOf("s-emp") ==  0).Select(pair => pair.Value).ToList();
            List<StarShipConst> sRepair =  ConstData<StarShipConst>.dict.OrderBy(pair => pair.Key).Where(pair => pair.Value.id.IndexOf("s-repair") ==  0).Select(pair => pair.Value).ToList();
            List<StarShipConst> sObserver =  ConstData<StarShipConst>.dict.OrderBy(pair => pair.Key).Where(pair => pair.Value.id.IndexOf("s-observer") ==  0).Select(pair => pair.Value).ToList();
            List<StarShipConst> sSupport =  ConstData<StarShipConst>.dict.OrderBy(pair => pair.Key).Where(pair => pair.Value.id.IndexOf("s-support") ==  0).Select(pair => pair.Value).ToList();

            // 2.2 리스트 값 갱신
            ConstData<StarShipConst>.list = sLaser.Concat(sIon).Concat(sMissile).Concat(sNuclear).Concat(sPulse).Concat(sEmp).Concat(sRepair).Concat(sObserver).Concat(sSupport).ToList();

            // 무기 종류별 리스트 정리
            StarShipConst.laserList = sLaser.Concat(sIon).ToList();
            // Category lists join whole groups in the same order as the full list, so with keys
            // s-laser-2 and s-ion-1 the laser list holds s-laser-2 before s-ion-1.
            StarShipConst.missileList = sMissile.Concat(sNuclear).ToList();
            StarShipConst.pulseList = sPulse.Concat(sEmp).ToList();
            // defenseList is the repair group list itself, not a copy.
            StarShipConst.defenseList = sRepair;
            StarShipConst.specialList = sObserver.Concat(sSupport).ToList();
        }

        // Set whether or not the dictionary existed.
        ConstDataLoader<StarShipConst>.isLoadComplete = true;

        if (debugModel)
        {
            DCLog.Log(gameObject.name + " Load : " + ConstData<StarShipConst>.list.Count);
            for (int ii = 0; ii < ConstData<StarShipConst>.list.Count; ++ii)
            {
                DCLog.Log(" --> " + ConstData<StarShipConst>.list[ii].id);
            }
        }

        // 사용을 다하였으므로 파괴
        Destroy(gameObject);
    }
}
