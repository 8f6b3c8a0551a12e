/*
 * Keeps the list of ship transforms that make up one fleet and applies fleet-wide effects to each
 * ship's SpaceShipDamage, ShipMatManager and InsertOutAnim components. Ships join through
 * AddShipData and leave through RemoveShipData, which also refreshes the formation centre. When
 * the list becomes empty, RemoveShipData ends the game for the fleet whose ID is "PlayerShip" and
 * unregisters and destroys any other fleet. Timed effects (cloaking, invincibility) are started by
 * setting a countdown field and undone in Update when that countdown crosses zero; nebula effects
 * follow trigger enter and exit on the "Nebula" layer. The index-based getters return null or
 * default for an index past the end, and most loops go through them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpaceFleetDataManager : MonoBehaviour
{
    /// <summary>
    /// Compared against "PlayerShip" throughout to pick player-only behaviour such as game over,
    /// bonus evade and how materials are restored.
    /// </summary>
    public string ID;							//플리트ID
    public DCTeamType teamType;					//팀타입

    private float empHitTime;
    private float ionHitTime;
    /// <summary>
    /// Seconds of cloaking left; Update counts it down and calls SkillActivatedCloakingRestore once
    /// it reaches zero or below. Writing zero here directly skips that restore, because Update only
    /// acts while the value is positive.
    /// </summary>
    public float cloakingTime;
    /// <summary>
    /// Seconds of invincibility left, counted down by Update, which calls InvincibilityRestore when
    /// it crosses zero.
    /// </summary>
    public float invincibilityTime;

    /// <summary>
    /// Read only through GetUseRadar.
    /// </summary>
    public bool isRadarSkill;
    /// <summary>
    /// Set only by a fortified cloak on the player fleet; it tells SkillActivatedCloakingRestore
    /// that GameData.bonusEvade was raised by 100 and must be lowered again.
    /// </summary>
    public bool isAdvancedCloaking;

    //함선 리스트
    public List<Transform> shipObjectList = new List<Transform>();

    /// <summary>
    /// Each countdown is checked only while positive, so its restore runs once, on the frame it
    /// crosses zero; e.g. 0.01 s left with a 0.016 s frame gives -0.006 and triggers the restore.
    /// </summary>
    void Update()
    {
        //클로킹 남은시간 체크 관리
        if (cloakingTime > 0)
        {
            cloakingTime -= Time.deltaTime;
            if (cloakingTime <= 0)
                SkillActivatedCloakingRestore();
        }

        //무적 남은시간 체크 관리
        if (invincibilityTime > 0)
        {
            invincibilityTime -= Time.deltaTime;
            if (invincibilityTime <= 0)
                InvincibilityRestore();
        }
    }

    //네블라 체크 관리
    void OnTriggerEnter(Collider other) 
    {
        // The layer is looked up by name on every trigger event; entering any collider on it swaps
        // each ship to the cloaking material and sets its nebula flag.
        if (other.gameObject.layer == LayerMask.NameToLayer("Nebula"))
            ActivatedNebula();
    }
    /// <summary>
    /// Leaving the nebula returns each ship to its team's original material and clears its nebula
    /// flag.
    /// </summary>
    void OnTriggerExit(Collider other) 
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Nebula"))
            ActivatedNebulaRestore();
    }

    //함선추가
    public void AddShipData(Transform data)
    {
        // No duplicate check is made. Order matters: GetRecoveryData treats index 0 separately
        // from the rest.
        shipObjectList.Add(data);
    }
    //함선제거
    public void RemoveShipData(Transform data)
    {
        // List.Remove drops only the first matching entry and changes nothing if the transform is
        // absent. The formation centre is then recomputed by FleetFormation for the player fleet
        // or by AIManager otherwise, so the matching component must sit on this object.
        shipObjectList.Remove(data);
        //대형갱신
        if (ID.Equals("PlayerShip"))
            GetComponent<FleetFormation>().UpdateCenterPos();
        else
            GetComponent<AIManager>().UpdateCenterPos();

        //함선이 없을시 게임오버
        if (shipObjectList.Count <= 0)
        {
            // Empty fleet: the player fleet sends GAMEOVER to the game state machine, stops moving
            // and releases its target lock, but its object stays alive. Any other fleet is removed
            // from the ship maker's list for its team and its GameObject is destroyed.
            if (ID.Equals("PlayerShip"))
            {
                GameControl.Instance.currentFsm.SendEvent("GAMEOVER");
                GetComponent<BattleShipController>().OffMoveTarget();
                
                Targetter targetter = GetComponentInChildren<Targetter>();
                targetter.LockOff();
            }
            else
            {
                CosmicRuler.Instance.ssMaker.RemoveShipList(transform, teamType);
                Destroy(gameObject);
            }
        }
    }
    //함선정보 - 트랜드폼
    public Transform GetTransformFleetShip(int num)
    {
        // Returns null for any index at or past Count; e.g. index 3 in a three-ship fleet.
        if (shipObjectList == null || shipObjectList.Count <= num)
            return null;
          
        return shipObjectList[num];
    }
    //함선정보 - 특정타입
    public T GetTypeFleetShip<T>(int num)
    {
        // Uses the same bound check, giving default(T), which is null for component types, when
        // out of range; GetComponent looks only on the ship's own object.
        if (shipObjectList == null || shipObjectList.Count <= num)
            return default(T);

        return shipObjectList[num].GetComponent<T>();
    }
    //함선정보 - 특정타입 (하위포함)
    public T GetFleetShipInChildren<T>(int num)
    {
        if (shipObjectList == null || shipObjectList.Count <= num)
            return default(T);

        // GetComponentInChildren checks the ship's own object first and then its descendants.
        return shipObjectList[num].GetComponentInChildren<T>();
    }
    //함선 고유번호로 트랜스폼 가져오기
    public Transform GetTransformByShipNo(int no)
    {
        // Linear search returning the first ship whose SpaceShipDamage.shipNO matches. The
        // component is dereferenced without a check, so each listed ship must carry one.
        for (int i = 0; i < shipObjectList.Count; i++)
        {
            SpaceShipDamage ssDamage = GetTypeFleetShip<SpaceShipDamage>(i);

            if (ssDamage.shipNO == no)
            {
                return shipObjectList[i];
            }
        }

        return null;
    }
    /// <summary>
    /// Same search as GetTransformByShipNo, but it returns the damage component instead of the
    /// transform.
    /// </summary>
    public SpaceShipDamage GetSpaceShipDamageByShipNo(int no)
    {
        for (int i = 0; i < shipObjectList.Count; i++)
        {
            SpaceShipDamage ssDamage = GetTypeFleetShip<SpaceShipDamage>(i);

            if (ssDamage.shipNO == no)
            {
                return ssDamage;
            }
        }

        return null;
    }
    //함선 수
    public int GetCount()
    {
        // A null list counts as an empty fleet.
        if (shipObjectList == null)
            return 0;

        return shipObjectList.Count;
    }
    //덜컹덜컹 튀어나오기
    void InsertShipAnimation() 
    {
        for (int i = 0; i < shipObjectList.Count; i++)
        {
            // Staggered start: ship i waits 1.0 + 0.2·i seconds, so three ships start at 1.0, 1.2
            // and 1.4 s.
            GetTypeFleetShip<InsertOutAnim>(i).InsertPlay(1.0f + i * 0.2f);
        }
    }
    //원형으로 들어가기
    void ExcerptShipAnimation() 
    {
        for (int i = 0; i < shipObjectList.Count; i++)
        {
            // Uses the same 1.0 + 0.2·i stagger as the insert animation; WarpAnim then waits until
            // every ship object is inactive.
            GetTypeFleetShip<InsertOutAnim>(i).ExcerptPlay(1.0f + i * 0.2f);
        }
    }

    public void WarpSpaceShip(Vector3 warpPoint)
    {
        // Runs as a coroutine on this component, so disabling or destroying the component stops
        // the warp part-way.
        StartCoroutine(WarpAnim(warpPoint));
    }

    //워프
    IEnumerator WarpAnim(Vector3 warpPoint) 
    {
        // Global flags are set and camera touch control is turned off for the whole sequence; they
        // are switched back only at the very end of WarpAnim.
        GameData.isPlayerInWarpAnim = true;
        CamPanAndZoom.camTouchControlEnable = false;
        InGameCamControl.Instance.MoveToWarpStartPos();

        ExcerptShipAnimation();

        // Polls once per frame until no ship GameObject is active; an empty list leaves on the
        // first pass.
        while(true)
        {
            //출력되고 있는지 체크
            bool isVisible = false;
            for (int i = 0; i < shipObjectList.Count; i++)
            {
                if (shipObjectList[i].gameObject.activeSelf)
                {
                    isVisible = true;
                    break;
                }
            }
            
            if (!isVisible)
                break;

            yield return null;
        }
        
        yield return new WaitForSeconds(0.2f);

        // Moves GameData.playerFleet rather than this object's transform.
        GameData.playerFleet.position = warpPoint;
        InGameCamControl.Instance.MoveToStandardPos();

        yield return new WaitForSeconds(1.0f);

        // The insert loop below yields between ships, so it walks this snapshot; RemoveShipData
        // changes shipObjectList, not the copy.
        List<Transform> shipList = new List<Transform>();
        //리스트 인서트
        for (int i = 0; i < shipObjectList.Count; i++)
        {
            shipList.Add(shipObjectList[i]);
        }

        //최초함선
        for (int i = 0; i < shipList.Count; i++)
        {
            // Unity's bool test on a Transform skips entries destroyed since the snapshot; each
            // remaining ship is inserted 0.2 s after the previous one.
            if (shipList[i])
            {
                shipList[i].GetComponent<InsertOutAnim>().InsertPlay();
                yield return new WaitForSeconds(0.2f);
            }
        }

        // Warp and camera control come back only after every surviving ship has been inserted.
        GameData.warpData.isEnable = true;
        CamPanAndZoom.camTouchControlEnable = true;
        GameData.isPlayerInWarpAnim = false;
    }

    //수리요청 데이터 가져오기
    public SpaceShipDamage GetRecoveryData()
    {
        // Index 0 starts as the candidate only if it is neither under repair nor at full health;
        // otherwise the search starts with none. An empty list yields null here and below.
        SpaceShipDamage emergency = GetTypeFleetShip<SpaceShipDamage>(0);
        
        //본선함은 나가게함
        if (emergency)
        {
            //이미 수리중이라면
            if(emergency.IsRepair() || emergency.normalisedHealth == 1.0f)
                emergency = null;
        }

        //함선배치
        for (int i = 1; i < shipObjectList.Count; i++)
        {
            // From index 1 on, picks the lowest normalisedHealth below 1 that is not already being
            // repaired. E.g. index 0 at 0.8 and later ships at 0.5 and 0.3 give the 0.3 ship. A
            // damaged index-0 ship is kept only if no later ship is lower, and the result is null
            // when nothing qualifies.
            SpaceShipDamage shipDamage = GetTypeFleetShip<SpaceShipDamage>(i);
            
            //HP가 1.0 이 아니고 이미 수리중이 아니라면
            if (shipDamage.normalisedHealth < 1.0f && !shipDamage.IsRepair())
            {
                //이전함선보다 체력이 작다면 (더 위험하다면)
                if (emergency == null || emergency.normalisedHealth > shipDamage.normalisedHealth)
                    emergency = shipDamage;
            }
        }

        return emergency;
    }
    //아이템을 이용한 수리
    public void RepairAllByItem(float percent)
    {
        //함선배치
        for (int i = 0; i < shipObjectList.Count; i++)
        {
            // Each ship heals percent of its own max HP, capped at the max; e.g. 30 on a 500 HP
            // ship adds 150.
            SpaceShipDamage shipDamage = GetTypeFleetShip<SpaceShipDamage>(i);
            shipDamage.RefairByItem(percent);
        }
    }

    //스킬사용시 클로킹 - 클로킹이 또 킬수 없는 구조
    public void SkillActivatedCloaking(float duration, bool isFortify = false)
    {
        // Overwrites any running countdown, so a second call restarts the timer instead of adding
        // to it. The material is loaded once and shared by every ship.
        cloakingTime = duration;
        Material cloakingMat = DCResourceProvider.Load<Material>("matCloaking");

        for (int i = 0; i < shipObjectList.Count; i++)
        {
            ShipMatManager sMat = GetTypeFleetShip<ShipMatManager>(i);
            if (sMat)
                sMat.SetTempMaterial(cloakingMat);

            SpaceShipDamage ssDamge = GetTypeFleetShip<SpaceShipDamage>(i);
            if (ssDamge)
                ssDamge.MaxEvadeUltimate(isFortify);
        }

        // Only a fortified cloak on the player fleet adds 100 to the global bonus evade;
        // CheckEvade still clamps the total at the 90 cap set through MaxEvadeUltimate.
        if (isFortify && ID.Equals("PlayerShip"))
        {
            isAdvancedCloaking = true;
            //우주 개척 회피율상승
            GameData.bonusEvade += 100;
        }
    }
    //스킬사용시 클로킹 원복
    public void SkillActivatedCloakingRestore()
    {
        // Plays the cloaking sound, returns every ship to its original material and puts the evade
        // cap back to 75.
        DCUtility.SoundPopAtOrigin("cloaking", false);

        for (int i = 0; i < shipObjectList.Count; i++)
        {
            ShipMatManager sMat = GetTypeFleetShip<ShipMatManager>(i);
            if (sMat)
                sMat.RestoreToOriginalMat(teamType, ID.Equals("PlayerShip"));

            SpaceShipDamage ssDamge = GetTypeFleetShip<SpaceShipDamage>(i);
            if (ssDamge)
                ssDamge.MaxEvadeRestore();
        }

        // The 100 bonus evade is removed only when isAdvancedCloaking shows it was added.
        if (isAdvancedCloaking && ID.Equals("PlayerShip"))
        {
            isAdvancedCloaking = false;
            //우주 개척 회피율상승 원복
            GameData.bonusEvade -= 100;
        }
    }
    
    //무적 사용시
    public void ActivatedInvincibility(float duration)
    {
        // As with cloaking, a new call overwrites the remaining time; Update calls
        // InvincibilityRestore when it runs out.
        invincibilityTime = duration;

        for (int i = 0; i < shipObjectList.Count; i++)
        {
            SpaceShipDamage ssDamge = GetTypeFleetShip<SpaceShipDamage>(i);
            if (ssDamge)
                ssDamge.SetInvincibility(true);
        }
    }
    //무적 원복시
    void InvincibilityRestore()
    {
        // Besides clearing each ship's invincibility flag, this also resets its material to the
        // team original.
        DCUtility.SoundPopAtOrigin("cloaking", false);

        for (int i = 0; i < shipObjectList.Count; i++)
        {
            ShipMatManager sMat = GetTypeFleetShip<ShipMatManager>(i);
            if (sMat)
                sMat.RestoreToOriginalMat(teamType, ID.Equals("PlayerShip"));

            SpaceShipDamage ssDamge = GetTypeFleetShip<SpaceShipDamage>(i);
            if (ssDamge)
                ssDamge.SetInvincibility(false);
        }
    }
    
    //네블라 사용시
    public void ActivatedNebula()
    {
        // Uses the same material as cloaking but sets only the nebula flag; the evade cap is left
        // alone.
        Material cloakingMat = DCResourceProvider.Load<Material>("matCloaking");

        for (int i = 0; i < shipObjectList.Count; i++)
        {
            ShipMatManager sMat = GetTypeFleetShip<ShipMatManager>(i);
            if (sMat)
                sMat.SetTempMaterial(cloakingMat);

            SpaceShipDamage ssDamge = GetTypeFleetShip<SpaceShipDamage>(i);
            if (ssDamge)
                ssDamge.SetNebula(true);
        }
    }
    //네블라 원상복구시
    public void ActivatedNebulaRestore()
    {
        for (int i = 0; i < shipObjectList.Count; i++)
        {
            ShipMatManager sMat = GetTypeFleetShip<ShipMatManager>(i);
            if (sMat)
                sMat.RestoreToOriginalMat(teamType, ID.Equals("PlayerShip"));

            SpaceShipDamage ssDamge = GetTypeFleetShip<SpaceShipDamage>(i);
            if (ssDamge)
                ssDamge.SetNebula(false);
        }
    }

    //스킬사용시 레이더 원복
    public void SkillActivatedRadarRestore()
    {

    }
    //레이더 여부
    public bool GetUseRadar()
    {
        return isRadarSkill;
    }
    //탐사기 여부
    public bool GetUseObserver()
    {
        // Returns true at the first ship whose shipId is in the StarShipConst table with type
        // ShipObserver; ships with an empty or unknown shipId are skipped.
        for (int i = 0; i < shipObjectList.Count; i++)
        {
            SpaceShipDamage ssDamge = GetTypeFleetShip<SpaceShipDamage>(i);
            if (!string.IsNullOrEmpty(ssDamge.shipId))
            {
                if(ConstData<StarShipConst>.dict.ContainsKey(ssDamge.shipId) && ConstData<StarShipConst>.dict[ssDamge.shipId].shipType == StarShipType.ShipObserver)
                    return true;
            }
        }

        return false;
    }
    //토탈함대 (특정스킬을 가진 승조원, 해당함선고유번호)
    public string[] GetCrewIDFormAllShipByCrewSkill(string skill, out float effect)
    {
        // Returns ship UIDs. Remove-then-Add keeps each UID in the result once even when several
        // crew or skills match, and ships appear in fleet order. effect sums GetSkillEffect over
        // every match, passing true only when the match is the crew member's first skill; e.g. two
        // matching crew on one ship give one UID and two summed effects.
        effect = 0;
        List<string> shipUIDList = new List<string>();

        for (int i = 0; i < shipObjectList.Count; i++)
        {
            SpaceShipDamage ssDamge = GetTypeFleetShip<SpaceShipDamage>(i);
            if (!string.IsNullOrEmpty(ssDamge.UID) && StarShipData.dict.ContainsKey(ssDamge.UID))
            {
                StarShipData sData = StarShipData.dict[ssDamge.UID];

                for (int j = 0; j < sData.crewList.Count; j++)
                {
                    if(!string.IsNullOrEmpty(sData.crewList[j]) && CrewData.dict.ContainsKey(sData.crewList[j]))
                    {
                        CrewData cData = CrewData.dict[sData.crewList[j]];

                        //스킬검색
                        for (int k = 0; k < cData.skills.Count; k++)
                        {
                            if (cData.skills[k].skillId.Equals(skill))
                            {
                                //셔틀은 뒤로 처리
                                shipUIDList.Remove(ssDamge.UID);
                                shipUIDList.Add(ssDamge.UID);
                                //효과 정보
                                effect += cData.skills[k].GetSkillEffect(k == 0);
                            }
                        }
                    }
                }
            }
        }

        return shipUIDList.ToArray();
    }

    //적함대 강화
    public void AIShipPowerUp()
    {
        // Called from SpaceShipDamage.Damage when one of this fleet's ships falls to a non-player
        // attacker. Each remaining ship heals 20% of max HP, and each Cannon's atk grows by 10%
        // truncated: 15 becomes 16 (16.5), but 5 stays 5 (5.5).
        for (int i = 0; i < shipObjectList.Count; i++)
        {
            SpaceShipDamage ssDamge = GetTypeFleetShip<SpaceShipDamage>(i);
            if (ssDamge)
                ssDamge.RefairByItem(20);
            
            Cannon[] cn = shipObjectList[i].GetComponentsInChildren<Cannon>();
            for (int j = 0; j < cn.Length; j++)
            {
                cn[j].atk = (int)(cn[j].atk * 1.1f);
            }
        }
    }
}
