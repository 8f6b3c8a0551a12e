/*
 * Tracks one ship's hit points and shield, rolls whether a hit is dodged, applies hits and handles
 * destruction. Damage filters a hit, triggers EMP and ion effects, drains the shield, subtracts
 * defence, credits BattleReport entries, and at zero HP runs ShipDestroy or FortressDestroy, which
 * take the ship out of its SpaceFleetDataManager and the scene. HP and shield changes go through
 * ChangeHealth/ChangeShield or SetHealth/SetShield, which raise healthChanged or shieldChanged;
 * stateChanged carries numeric effect states. Update runs the EMP and ion countdowns, overload
 * damage, and the shield flash and regeneration. FullHealthNShield sets maxHP and maxSP; until
 * then both normalised values read 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//우주선 체력 및 데미지관리
public class SpaceShipDamage : MonoBehaviour
{
    //우주선 방어정보
    public event Action<int> dead;
    /// <summary>
    /// Numbers raised through ChangeState: 1 and 2 mark EMP on and off, 3 and 4 ion on and off, 5
    /// repair started and 6 repair ended.
    /// </summary>
    public event Action<int> stateChanged;
    public event Action<HealthChangeInfo> healthChanged;
    public event Action<ShieldChangeInfo> shieldChanged;
    //타입구분
    public enum ShipDamageType { none = 0, fortress = 100, shield = 101 }

    public DCTeamType teamType;
    public string ID;
    public string shipId;
    public string UID;
    public string shipName;
    public bool isLocalizedName;
    public int shipNO;          //대형배치용 함선고유넘버
    public int def;				//방어정도
    public int evade;			//회피확률 (백분율)
    public int empDef;			//emp 방어상승량 (백분율)
    public int ionDef;          //ion 방어상승량 (백분율)
    public Transform myTF;
    //함선정보
    public IntVector2 formationPos;		//함선함대배치
    public IntVector2 shipArea;			//점유공간
    
    /// <summary>
    /// Held between 0 and maxHP by ChangeHealth; SetHealth writes it without clamping.
    /// </summary>
    public float currentHP;
    /// <summary>
    /// Zero until FullHealthNShield runs, during which time normalisedHealth reports 1.
    /// </summary>
    private float maxHP;			//최대HP

    //쉴드
    public float currentSP;
    /// <summary>
    /// Collects regenerated shield across frames until it exceeds 1 point, then goes out in one
    /// ChangeShield call and resets.
    /// </summary>
    private float restoreSP;    //회복량 기준
    private float maxSP;
    //스페이스 플리트 관리자
    private SpaceFleetDataManager sfdManager;
    //제거 여부
    private bool isDestroy = false;
    //현재 수리중인지
    private RepairMechanic rMechanic;
    //쉴드
    public MeshRenderer shieldRenderer;
    /// <summary>
    /// Whether the shield soaks hits and regenerates. FullHealthNShield sets it when maxSP is above
    /// zero, and an ion hit clears it for as long as the ion effect lasts.
    /// </summary>
    public bool isShieldActived;
    /// <summary>
    /// Set to 0.7 on each shield hit and counted down by Update to fade the hit flash.
    /// </summary>
    private float shieldTime = 0;
    private bool isShield;
    //과부하여부
    public bool isOverLine;
    /// <summary>
    /// Overload time collected since the last overload damage tick.
    /// </summary>
    private float overLineTime = 0;
    //컬러저장용
    private Color hitColor;
    private Color baseColor;

    public float defRat = 1;
    /// <summary>
    /// Cap on the evade percentage in CheckEvade: 75 normally, 90 after MaxEvadeUltimate.
    /// </summary>
    private int maxEvade = 75;
    //상태체크
    private bool isCloaking;
    private bool isNebula;
    private bool isInvincibility;

    //상태체크
    private float empHitTime;
    private float ionHitTime;

    // Mission type
    public int destroyScore;
    public int destroyExp;

    //셔틀
    public ShipDamageType shipType;
    public bool isBoss;

    //드롭템
    public List<StarShipDropItem> dropItems;

    //체력 비율
    public float normalisedHealth
    {
        // Reads 1 when maxHP is zero, so a ship not yet given its stats counts as full health;
        // otherwise e.g. 120 of 400 gives 0.3.
        get
        {
            if (Math.Abs(maxHP) <= Mathf.Epsilon)
                return 1f;

            return currentHP / maxHP;
        }
    }
    //쉴드 비율
    public float normalisedShield
    {
        get
        {
            // Same rule for the shield: 1 while maxSP is zero.
            if (Math.Abs(maxSP) <= Mathf.Epsilon)
                return 1f;

            return currentSP / maxSP;
        }
    }

    void Start()
    {
        this.isDestroy = false;
        //우주선 위치정보
        myTF = this.GetComponent<Transform>();

        //HealthBar 가 있을경우
        Transform hpbObj = this.transform.Find("HealthBar");
        // Hands this component to a child named HealthBar, if there is one.
        if (hpbObj)
            hpbObj.GetComponent<HealthBar>().AssignDamageable(this);

        //쉴드설정
        if (transform.Find("shield"))
        {
            this.shieldRenderer = this.transform.Find("shield").GetComponent<MeshRenderer>();

            if (this.shieldRenderer != null)
            {
                this.shieldRenderer.gameObject.SetActive(false);

                // Reading .material gives this renderer its own material instance. baseColor is
                // the shield colour at zero alpha and hitColor the same colour fully opaque; the
                // flash in Update blends between them.
                baseColor = new Color(shieldRenderer.material.color.r, shieldRenderer.material.color.g, shieldRenderer.material.color.b, 0);
                hitColor = new Color(baseColor.r, baseColor.g, baseColor.b, 1);
                this.shieldRenderer.material.color = baseColor;
            }
            isShield = false;
        }
    }

    void Update()
    {
        //전자기 충격 효과 시간
        if (empHitTime > 0)
        {
            // Each countdown ends its effect only on the frame it crosses zero; EMP length comes
            // from the damage passed to EMPHitEvent, while ion is always 5 s.
            empHitTime -= Time.deltaTime;
            if (empHitTime <= 0)
                EMPHitEvent(false,0);
        }
        //이온 충격 효과 시간
        if (ionHitTime > 0)
        {
            ionHitTime -= Time.deltaTime;
            if (ionHitTime <= 0)
                IONHitEvent(false);
        }

        //과부하
        if(isOverLine)
        {
            // Deals 10% of max HP per elapsed second, applied each time more than 0.5 s has built
            // up; e.g. 0.52 s on 1000 max HP sends 52. The hit goes through Damage as line type
            // with team none, so it passes the team check and skips the shield but is still
            // reduced by def.
            overLineTime += Time.deltaTime;
            //0.5초에 한번씩 HP의 10%씩 감소
            if(overLineTime > 0.5f)
            {
                Damage("Line", "Line", DCTeamType.none, overLineTime * 10 * maxHP/100, DCDamageType.line);
                overLineTime = 0;
            }
        }

        //쉴드 처리
        if (isShieldActived)
        {
            if (shieldRenderer != null)
            {
                if (this.isShield)
                {
                    // Lerp weight is 1 - 1.4·shieldTime: 0.02 right after a hit (shieldTime 0.7,
                    // nearly hitColor), rising to 1 (baseColor) as the time runs out, after which
                    // the shield object is hidden.
                    if (this.shieldTime > 0)
                    {
                        this.shieldTime -= Time.deltaTime;
                        shieldRenderer.material.color = Color.Lerp(hitColor, baseColor, 1.0f - (1.4f * shieldTime));
                    }
                    else
                    {
                        this.isShield = false;
                        shieldRenderer.material.color = baseColor;
                        this.shieldRenderer.gameObject.SetActive(false);
                    }
                }

                //쉴드회복
                if (maxSP > currentSP)
                {
                    // Regenerates 10% of maxSP per second, but only while a shield renderer
                    // exists; e.g. 200 max SP gains 20 per second, handed over whenever more than
                    // 1 point has built up, and ChangeShield caps it at maxSP.
                    restoreSP += maxSP * 0.1f * Time.deltaTime;

                    if (restoreSP > 1)
                    {
                        ShieldChangeInfo info = new ShieldChangeInfo {
                            damageable = this,
                            newShield = currentSP,
                            oldShield = currentSP
                        };

                        ChangeShield(restoreSP, info);
                        restoreSP = 0;
                    }
                    
                }
            }
        }
    }

    void OnDisable()
    {
        // Stops any coroutines started on this component when it is disabled.
        StopAllCoroutines();
    }

    //과부하 관리
    public void OverLine(bool b)
    {
        // The timer resets only when the state actually changes, so repeated calls with the same
        // value do not delay the next overload tick.
        if (isOverLine != b)
        {
            isOverLine = b;
            overLineTime = 0;
        }
    }

    //우주선 정보 추가
    public void SetSpaceFleetData(SpaceFleetDataManager sfData)
    {
        // Needed for ShipDestroy to leave the formation and for AI kills to power up the fleet.
        sfdManager = sfData;
    }
    //우주선
    public void Recovery(float pow, RepairMechanic mechanic)
    {
        // Only the first mechanic is recorded, and state 5 is raised once. Each call heals pow
        // percent of max HP; e.g. pow 5 on 800 HP adds 40. When the ship is already full, the
        // repair is reported as complete (state 6, removed from the mechanic) before this heal,
        // which then clamps at maxHP.
        if (rMechanic == null)
        {
            rMechanic = mechanic;
            ChangeState(5);
        }

        HealthChangeInfo info = new HealthChangeInfo {
            damageable = this,
            newHealth = currentHP,
            oldHealth = currentHP
        };

        //Full 체력 = 리페어 끝났다고 표시.
        if (normalisedHealth >= 1)
            RepairCompleted();

        float healthIncrement = maxHP * pow * 0.01f;
        ChangeHealth(healthIncrement, info);
    }

    //아이템을 통한 HP회복
    public void RefairByItem(float percent)
    {
        // Heals percent of max HP, clamped by ChangeHealth; the repair state is untouched.
        HealthChangeInfo info = new HealthChangeInfo {
            damageable = this,
            newHealth = currentHP,
            oldHealth = currentHP
        };
        
        float healthIncrement = maxHP * percent * 0.01f;
        ChangeHealth(healthIncrement, info);
    }
    
    //수리 완료
    void RepairCompleted()
    {
        // Reached only from Recovery, after rMechanic has been set.
        ChangeState(6);
        rMechanic.RemoveSHipList(this);
        rMechanic = null;
    }
    //수리중 파괴됐을경우
    public void RepairShipDestroy()
    {
        // Ends the repair state without calling back into the mechanic.
        ChangeState(6);
        rMechanic = null;
    }

    //미사일등 유도확률
    public bool CheckEvade(DCDamageType dmgType = DCDamageType.att)
    {
        //플레이어함선의 회피는 로직이 존재함
        if (ID.Equals("PlayerShip"))
        {
            // Roll is 0–99 against a percentage capped at 75 or 90, so the evade chance is
            // at most 75% or 90%. Line damage is never evaded.
            if (dmgType != DCDamageType.line && UnityEngine.Random.Range(0, 100) < Mathf.Clamp(evade+GameData.bonusEvade+GameData.galaxyPenaltyEvade, 0, maxEvade))
            {
                //리포트 데이터
                if (BattleReport.dict.ContainsKey(UID))
                {
                    // Player ships add global bonus and galaxy penalty evade before the cap; e.g.
                    // 30 + 100 - 10 clamps to 75, or to 90 after MaxEvadeUltimate. A dodge credits
                    // the ship's report entry with 2 exp toward CrewSkillPilot.
                    BattleReport data = BattleReport.dict[UID];
                    data.CrewEarnedExp(2, "CrewSkillPilot");
                }

                return true;
            }
        }
        else
        {
            // Other ships use only their own evade; e.g. 80 clamps to 75, a 75% chance.
            if (dmgType != DCDamageType.line && UnityEngine.Random.Range(0, 100) < Mathf.Clamp(evade, 0, maxEvade))
                return true;
        }

        return false;
    }

    //타격
    public void Damage(string id, string uid, DCTeamType team, float damage, DCDamageType dmgType = DCDamageType.att)
    {
        // A hit is dropped for "block" objects, for ships already being destroyed, for attackers
        // on the same team (team none always passes) and for an attacker id equal to this ship's
        // ID.
        if (ID.Equals("block"))
            return;

        //이미 파괴중이라면 리턴
        if (isDestroy)
            return;
        //같은진영은 타격X
        if (team != DCTeamType.none && team == teamType)
            return;

        //자신이라면 타격X
        if (!ID.Equals(id))
        {
            //쉴드,요새는 피격판정만 하고 넘긴다
            if (shipType == ShipDamageType.shield || shipType == ShipDamageType.fortress)
            {
                // Shield and fortress types take the raw amount straight off HP: no EMP or ion
                // effect, shield, defence or report work, and no destruction here even at zero HP.
                HealthChangeInfo info = new HealthChangeInfo {
                    damageable = this,
                    newHealth = currentHP,
                    oldHealth = currentHP
                };

                ChangeHealth(-damage, info);
            }
            else
            {
                //무기특성에 따른 처리
                if (dmgType == DCDamageType.emp && UnityEngine.Random.Range(0, 100) >= empDef)
                    EMPHitEvent(true, (int)damage);
                else if (dmgType == DCDamageType.ion && UnityEngine.Random.Range(0, 100) >= ionDef)
                    IONHitEvent(true);

                //쉴드 차감처리
                if (isShieldActived && shieldRenderer != null
                    && dmgType != DCDamageType.line && dmgType != DCDamageType.missile && dmgType != DCDamageType.emp)
                {
                    //쉴드 타격 처리
                    this.shieldTime = 0.7f;
                    // Only hits that are not line, missile or EMP reach the shield; each one
                    // restarts the 0.7 s flash.
                    this.isShield = true;
                    this.shieldRenderer.gameObject.SetActive(true);

                    ShieldChangeInfo info = new ShieldChangeInfo {
                        damageable = this,
                        newShield = currentSP,
                        oldShield = currentSP
                    };

                    // A hit larger than the shield empties it and the rest goes on; e.g. 30 SP
                    // against 50 damage leaves 20. Otherwise the shield takes the whole hit and
                    // Damage returns before defence, reports or HP. Defence then takes half of def
                    // for laser and ion and full def otherwise, truncated with a floor of 1; e.g.
                    // 20 against def 8 gives 16 for laser, 12 for other types.
                    if (this.currentSP < damage)
                    {
                        float absorbed = this.currentSP;
                        ChangeShield(-damage, info);
                        damage -= absorbed;
                    }
                    else
                    {
                        ChangeShield(-damage, info);
                        //실드로 다 막았으니 타격 종료
                        return;
                    }
                }

                //특성에 따른 방어력 차감
                if (dmgType == DCDamageType.laser || dmgType == DCDamageType.ion)
                    damage = (int)Mathf.Max(damage - (def * 0.5f), 1);
                else
                    damage = (int)Mathf.Max(damage - def, 1);

                //리포트 데이터
                //자신이 어택을 했으니 기여도 증가
                if (id.Equals("PlayerShip"))
                {
                    // Damage dealt by the player, after defence, is added to the attacker's report
                    // entry with 1 exp for the crew skill matching the weapon. Damage taken by a
                    // player ship goes to its own entry with defence exp.
                    if (BattleReport.dict.ContainsKey(uid))
                    {
                        BattleReport data = BattleReport.dict[uid];
                        data._dealDamage += (int)damage;
                        
                        data.CrewEarnedExp(1, GetCrewSkillID(dmgType));
                    }
                }
                //자신이 맞았으니 데미지 증가
                else if (ID.Equals("PlayerShip") && BattleReport.dict.ContainsKey(UID))
                {
                    BattleReport data = BattleReport.dict[UID];
                    data._takeDamage += (int)damage;

                    data.CrewEarnedExp(1, "CrewSkillDefense");
                }

                HealthChangeInfo healthInfo = new HealthChangeInfo {
                    damageable = this,
                    newHealth = currentHP,
                    oldHealth = currentHP
                };

                // healthChanged fires before the death check, so listeners see the final HP,
                // clamped at 0.
                ChangeHealth(-damage, healthInfo);

                if (currentHP <= 0)
                {
                    // The last destroyed ship is recorded globally; afterwards FortressDestroy
                    // runs when ID is "fortress" and ShipDestroy otherwise.
                    GameData.lastDestroyedShip = transform;     //파괴된 함
                    DataClass.Instance.lastShip = transform;

                    //처치전공추가
                    if (id.Equals("PlayerShip") && !ID.Equals("PlayerShip"))
                    {
                        // A kill counts only when the player destroys a non-player ship: the kill
                        // counter rises and the destroy menu is reopened. Score, defeat count and
                        // exp are credited only while GameData.isPVPMode is 0, and a loot box
                        // carrying dropItems is spawned where the ship was.
                        GameData.currentDestroyShip.Val++;
                        MenuProvider.Instance.DisableMenu("MenuDestroy");
                        MenuProvider.Instance.OpenMenu("MenuDestroy");

                        if (GameData.isPVPMode == 0)
                        {
                            //리포트 데이터
                            if (BattleReport.dict.ContainsKey(uid))
                            {
                                BattleReport data = BattleReport.dict[uid];
                                data._defeatCount++;
                                data._score += destroyScore;
                            }

                            BattleReport.earnExp += destroyExp;
                        }

                        GameObject itemPrefab = DCResourceProvider.Load<GameObject>("item-bigBox");
                        Transform item = PoolManagerUtility.Spawn("item", itemPrefab, myTF.position, Quaternion.identity, null, false);

                        item.GetComponent<DropBoxContainer>().InitItemBox(dropItems);
                    }
                    else if (ID.Equals("PlayerShip"))
                    {
                        // A destroyed player ship is marked defeated in its report. A non-player
                        // ship killed by anyone other than the player triggers AIShipPowerUp on
                        // its fleet instead.
                        if (BattleReport.dict.ContainsKey(UID))
                        {
                            BattleReport data = BattleReport.dict[UID];
                            data._isDefeated = true;
                        }
                    }
                    else if (sfdManager)
                        sfdManager.AIShipPowerUp();

                    //함선 파괴
                    if (ID.Equals("fortress"))
                        FortressDestroy();
                    else
                        ShipDestroy();
                }
            }
        }
    }

    string GetCrewSkillID(DCDamageType dmgType)
    {
        // Maps a weapon type to the crew skill that earns exp from it; line and any other type get
        // an empty id.
        switch (dmgType)
        {
            case DCDamageType.att:
            case DCDamageType.emp:
                return "CrewSkillPulse";
            case DCDamageType.ion:
            case DCDamageType.laser:
                return "CrewSkillLaser";
            case DCDamageType.missile:
                return "CrewSkillMissile";
            default:
                return string.Empty;
        }
    }

    //수리중여부
    public bool IsRepair()
    {
        return (rMechanic != null);
    }

    //헬스 직접 조정
    public void SetHealth(float health)
    {
        // Writes the value directly, with no clamp and no death check; listeners receive the old
        // and new values.
        HealthChangeInfo info = new HealthChangeInfo {
            damageable = this,
            newHealth = health,
            oldHealth = currentHP
        };

        currentHP = health;

        if (healthChanged != null)
            healthChanged(info);
    }

    //쉴드 직접 조정
    public void SetShield(float shield)
    {
        // Writes the shield directly without clamping and notifies shieldChanged listeners.
        ShieldChangeInfo info = new ShieldChangeInfo {
            damageable = this,
            newShield = shield,
            oldShield = currentSP
        };

        currentSP = shield;

        if (shieldChanged != null)
            shieldChanged(info);
    }

    //Full 체력 설정
    public void FullHealthNShield(float heal, float shield) 
    {
        //체력, 리페어 finish 할 때마다 함선 살림.
        isDestroy = false;

        // Revives the ship by clearing isDestroy and sets both maximums and current values. The
        // shield is switched on only when maxSP is positive; a zero shield leaves isShieldActived
        // as it was.
        maxHP = heal;
        SetHealth(heal);

        maxSP = shield;
        SetShield(shield);

        if (maxSP > 0)
        {
            isShieldActived = true;
            restoreSP = 0f;
        }
    }
    
    //헬스증감
    protected void ChangeHealth(float healthIncrement, HealthChangeInfo info)
    {
        // Old and new values are refilled here, and the result is clamped to 0..maxHP; e.g. 90 of
        // 100 plus 25 ends at 100, reported as old 90 and new 100.
        info.oldHealth = currentHP;
        currentHP += healthIncrement;
        currentHP = Mathf.Clamp(currentHP, 0f, maxHP);
        info.newHealth = currentHP;

        if (healthChanged != null)
            healthChanged(info);
    }
    //쉴드증감
    protected void ChangeShield(float shieldIncrement, ShieldChangeInfo info)
    {
        // Same pattern as ChangeHealth, clamped to 0..maxSP.
        info.oldShield = currentSP;
        currentSP += shieldIncrement;
        currentSP = Mathf.Clamp(currentSP, 0f, maxSP);
        info.newShield = currentSP;

        if (shieldChanged != null)
            shieldChanged(info);
    }
    //상태변경
    void ChangeState(int num)
    {
        if (stateChanged != null)
            stateChanged(num);
    }

    //함선파괴
    void ShipDestroy()
    {
        //재활용을 위한 대기
        isDestroy = true;
        //대형에서 제거
		if(sfdManager)
            sfdManager.RemoveShipData(myTF);

        //기본파괴
		Vector3 position = myTF.position;
        Quaternion rotation = myTF.rotation;

        //움직임정지
        myTF.GetComponent<HoverAnim>().Stop();
        // Hover and tilt are stopped and the ship is detached with its world pose kept, so it
        // stays where it died; HoverAnim and TiltControl must be present.
        myTF.GetComponent<HoverAnim>().enabled = false;
        myTF.GetComponent<TiltControl>().enabled = false;

        //부모관계 제거
        myTF.SetParent(null);
        myTF.position = position;
        myTF.rotation = rotation;

        //폭발
		if(isBoss)
		{
			// A boss is destroyed at once after its explosion spawns; other ships stay 1.3 s. The
			// last enemy ship, when currentEnemyShip is 1 or less, spawns its explosion with the
			// final flag set to true.
			PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("exploBoss"), position, rotation, null, true);
            Destroy(gameObject, 0.0f);
		}
		else
		{
            //최후의 1대
            if (teamType == DCTeamType.enemy && GameData.currentEnemyShip.Val <= 1)
            { PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("explosion"), position, rotation, null, true); }
            else
            {  PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("explosion"), position, rotation, null, false); }
				
			Destroy(gameObject, 1.3f);
		}
        
		//수리되는 도중 파괴됐으면...
        if (rMechanic != null)
        {
            // A mechanic still assigned is told to drop this ship.
            rMechanic.RemoveSHipList(this);
            rMechanic = null;
        }

        // Listeners receive shipNO, the formation number.
        if (dead != null)
            dead(shipNO);
    }

    //요새파괴
    void FortressDestroy()
    {
        //재활용을 위한 대기
        isDestroy = true;

        //기본파괴
        Vector3 position = myTF.position;
        Quaternion rotation = myTF.rotation;

        //적함대 여부
        FortressManager fm = (myTF.parent != null) ? myTF.parent.GetComponent<FortressManager>() : null;
        // The explosion is red when the parent FortressManager is not alliance and its proprietor
        // is not the player; otherwise, including when no FortressManager is found, it is blue.
        bool isEnemyTeam = (fm != null) && (fm.teamType != DCTeamType.alliance && fm.currentProprietorID != "PlayerShip");
        
        //폭발
        Transform expObj = PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("exploFrt-02"), position, rotation, null, true);
        expObj.GetComponent<ShipMatManager>().SetPlayerFleetColor((isEnemyTeam) ? Color.red : Color.blue);

        DCUtility.sound3DPop("destroy", position, 1.7f, false);
        // myTF.parent must exist here: its GameObject is destroyed, and below it is removed from
        // the ship maker's list under team none.
        Destroy(myTF.parent.gameObject, 0.0f);

        //고유오브젝트제거
        if (CosmicRuler.Instance.ssMaker.specShipDic.ContainsKey(UID))
        {
            // The UID entry is set to null, so the key stays in specShipDic.
            CosmicRuler.Instance.ssMaker.specShipDic[UID] = null;
        }

        CosmicRuler.Instance.ssMaker.RemoveShipList(myTF.parent, DCTeamType.none);
    }
    
    public void MaxEvadeUltimate(bool b)
    {
        // Raises the CheckEvade cap to 90 and marks the ship cloaked; MaxEvadeRestore puts the cap
        // back to 75.
        maxEvade = 90;
        isCloaking = true;
    }
    public void MaxEvadeRestore()
    {
        maxEvade = 75;
        isCloaking = false;
    }
    public void SetNebula(bool b)
    {
        isNebula = b;
    }

    public bool GetNebula()
    {
        return isNebula;
    }

    public void SetInvincibility(bool b)
    {
        isInvincibility = b;
    }
    public bool GetInvincibility()
    {
        return isInvincibility;
    }

    public bool GetCloaking()
    {
        return isCloaking;
    }
    //전자기 충격 효과
    public void EMPHitEvent(bool isHit, int sec)
    {
        if (isHit)
        {
            // The EMP damage, truncated to int, becomes the duration in seconds; e.g. damage 4
            // lasts 4 s. Damage calls this when Range(0,100) is at least empDef, so empDef 30
            // gives a 70% chance. The first Launcher among the children is flagged and its lock
            // cleared; the flag clears when Update's countdown ends.
            empHitTime = sec;

            //이펙트 상태변경
            ChangeState(1);

            //이펙트 상태변경
            Launcher launcher = GetComponentInChildren<Launcher>();
            if(launcher)
            {
                launcher.isHitEmp = true;
                launcher.Lock_on(null);
            }
        }
        else
        {
            //이펙트 상태변경
            ChangeState(2);

            //이펙트 상태변경
            Launcher launcher = GetComponentInChildren<Launcher>();
            if(launcher)
                launcher.isHitEmp = false;
        }
    }
    //ION 충격 효과
    public void IONHitEvent(bool isHit)
    {
        //이펙트 상태변경
        if (isHit)
        {
            // Ion always lasts 5 s, and a new hit restarts it; Damage calls this when Range(0,100)
            // is at least ionDef. On a ship with a shield, the hit empties the shield and stops
            // regeneration; when the effect ends the shield is switched back on and refills from
            // whatever currentSP holds.
            this.ionHitTime = 5;
            ChangeState(3);
        }
        else
        {
            ChangeState(4);
        }

        //쉴드파괴
        if (maxSP > 0)
        {
            if (isHit)
            {
                isShieldActived = false;
                currentSP = 0;
            }
            else
                isShieldActived = true;
        }
    }
}
