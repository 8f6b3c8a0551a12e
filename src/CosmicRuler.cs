/*
 * Runs a stage's layout and objectives. It lays out obstacles and ship spawn points on a square
 * grid centred on this object, then creates player, allied and enemy ships through the
 * SpaceShipMaker on the same GameObject. The arrangement methods fill shipPositionList, and the
 * main-ship creators take its first entry, so an arrangement must run before them. GoalStart reads
 * goal[GameData.goalClearLevel] and sets isGoal, goalCondition and goalTarget. Update and
 * ShipDestroy watch that state and either call GoalClear, which advances the level and sends
 * GOALCLEAR to the FSM, or send GAMECLEAR or GAMEOVER themselves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class CosmicRuler : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so it is set before any Start runs; if several instances wake, the last
    /// one wins.
    /// </summary>
    public static CosmicRuler Instance;

    public GameObject backLine; //전장 경계선
    public SpaceShipMaker ssMaker; //우주선 생성기
    public BattlefieldArea bfArea; //전장 영역

    /// <summary>
    /// Filled by AllArrangement or AllTeamArrangement. Each main-ship creator places its ship at
    /// entry 0 and removes it, so the list must not be empty when they run.
    /// </summary>
    public List<Vector3> shipPositionList = new List<Vector3>();

    private GameObject arrow; //Arrow

    /// <summary>
    /// Set by GoalStart and cleared when the current goal ends; Update and ShipDestroy ignore goals
    /// while it is false.
    /// </summary>
    private bool isGoal;
    private Transform goalTarget;
    private StageConst.GoalType goalCondition;
    /// <summary>
    /// Exact seconds left, counted down by Update only while isPlayLimits is true.
    /// </summary>
    private float timeLimits;
    /// <summary>
    /// Last whole second pushed to the UI. Update acts only when the rounded-up remainder falls
    /// below it, so the text and the time-out check run once per second, not every frame.
    /// </summary>
    private int backupTimeLimits;
    private int ceilTime;
    private bool isPlayLimits = false;

    /// <summary>
    /// Edge length of one grid cell in world units; every arrangement spaces its cells by this
    /// amount.
    /// </summary>
    private float oneSide = 1200f;
    /// <summary>
    /// Squared arrival distance for move goals, compared with sqrMagnitude, so 10000 means within
    /// 100 units of the target.
    /// </summary>
    private float waypointWidth = 10000f;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // These lookups replace any inspector values, so SpaceShipMaker and BattlefieldArea must
        // sit on this same GameObject.
        ssMaker = GetComponent<SpaceShipMaker>();
        bfArea = GetComponent<BattlefieldArea>();

        // Routes every destruction reported by the ship maker into ShipDestroy, where destroy,
        // destroyAll and protect goals are judged.
        ssMaker.onShipDestroy += ShipDestroy;
    }

    void Update()
    {
        if (isGoal)
        {
            switch (goalCondition)
            {
                case StageConst.GoalType.move:
                    // If either the target or the player fleet is gone, the else branch below
                    // counts the goal as cleared rather than leaving it pending.
                    if (goalTarget && GameData.playerFleet)
                    {
                        if ((GameData.playerFleet.position - goalTarget.position).sqrMagnitude < waypointWidth)
                        {
                            GameObject arriveEffect = DCResourceProvider.InstancePrefab("wayPointClear");
                            if (arriveEffect != null)
                                arriveEffect.transform.position = goalTarget.position;

                            // Removes the waypoint marker that GoalStart parented under the
                            // target.
                            goalTarget.ClearChild();

                            // isGoal is cleared before GoalClear so this branch cannot fire again
                            // on the next frame.
                            isGoal = false;
                            GoalClear();
                            if (arrow)
                                Destroy(arrow);
                        }
                    }
                    else
                    {
                        //우주선이 파괴되었으면...?
                        isGoal = false;
                        GoalClear();
                    }
                    break;
                case StageConst.GoalType.protect:
                case StageConst.GoalType.destroyAll:
                case StageConst.GoalType.survive:
                    if (isPlayLimits)
                    {
                        timeLimits -= Time.deltaTime;
                        // Example: with a 60-second limit the backup starts at 60; at 59.5 left
                        // the ceiling is still 60, and only at 59.0 or less does it become 59 and
                        // trigger an update.
                        ceilTime = (int)Mathf.CeilToInt(timeLimits);

                        if (ceilTime < backupTimeLimits)
                        {
                            backupTimeLimits = ceilTime;
                            if (GameData.isPVPMode == 0)
                                UICampaignTopInfo.Instance.UpdateTimeText(backupTimeLimits);

                            if (backupTimeLimits <= 0)
                            {
                                // isPlayLimits is dropped first so the end event is sent only
                                // once; the win condition then chooses between clearing and losing
                                // the stage.
                                isPlayLimits = false;

                                if (GameData.currentStageConst.winCondition.CheckWin())
                                    GameControl.Instance.currentFsm.SendEvent("GAMECLEAR");
                                else
                                    GameControl.Instance.currentFsm.SendEvent("GAMEOVER");
                            }
                        }
                    }
                    break;
            }
        }
    }



    //우주선 래스팡 위치 변경
    public void SetRespawnPositioning()
    {
        // A GameObject tagged Respawn must exist in the scene, because the result is used without
        // a check.
        GameObject go = GameObject.FindWithTag("Respawn");
        go.transform.position = transform.position;
    }

    //장애물 생성
    public void CreateObstruction()
    {
        StageConst stage = GameData.currentStageConst;
        MapConst map = GameData.currentMapConst;
        //우주선 점유 영역 붙여주기...
        float shipDist = stage.GetTotalShipCount() * ssMaker.shipDeltadis / (2f * Mathf.PI);

        // Nebulae are not counted here, so they only get cells left over after the other obstacles
        // and may get none.
        int totalCount = map.fortressNum + map.supportFortressNum + map.blockNum;
        int boxCnt;

        // Nine extra cells cover the empty centre, which is at most 3 by 3.
        float ractHalfDist = CalcMaxRactDist(totalCount + 9, out boxCnt);
        float maxDist = Mathf.Max(shipDist, ractHalfDist);

        // The side is whichever need is larger, the ship circle or the obstacles, and never fewer
        // than 6 cells. CalcRactX turns a half-diagonal back into a cell count.
        int currentMaxBox = Mathf.Max(CalcRactX(maxDist), 6);

        List<int> objectRact = new List<int>();

        int isFirst = 0;
        int isEnd = 0;

        // Centre rows and columns from isFirst to isEnd stay empty: a side of 6 gives 2..3 (a 2 by
        // 2 hole), and a side of 7 gives 2..4 (3 by 3).
        isFirst = currentMaxBox / 2 - 1;
        isEnd = isFirst + ((currentMaxBox % 2 == 1) ? 2 : 1);

        Debug.Log(currentMaxBox + " => " + isFirst + " : " + isEnd);

        for (int z = 0; z < currentMaxBox; z++)
        {
            for (int x = 0; x < currentMaxBox; x++)
            {
                if (z < isFirst || z > isEnd || x < isFirst || x > isEnd)
                {
                    // Each cell is packed as z * 1000 + x and unpacked with / 1000 and % 1000.
                    // This works while the side stays under 1000.
                    objectRact.Add(z * 1000 + x);
                }
            }
        }

        float posX, posZ;
        // Integer half of the side times the cell size. With 6 cells, startPos is 3600 and cells
        // run from -3600 to 2400; with 7 they run from -3600 to 3600. Either way the empty centre
        // includes this object's position.
        float startPos = (currentMaxBox / 2) * oneSide;
        for (int x = 0; x < map.fortressNum; x++)
        {
            if (objectRact.Count <= 0)
                break;

            // The int overload of Random.Range excludes its upper bound, and each drawn cell is
            // removed afterwards, so no two objects share a cell.
            int roll = Random.Range(0, objectRact.Count);

            // The packed z index becomes the world x offset and the x index the world z offset.
            posX = (-startPos) + (objectRact[roll] / 1000 * oneSide);
            posZ = (-startPos) + (objectRact[roll] % 1000 * oneSide);
            // Main fortresses get defense type 1; the support loop below uses the same prefab with
            // type 0.
            FortressManager fm = DCResourceProvider.InstancePrefab(string.Format("obst-{0:000}", 0), transform.position + new Vector3(posX, 0, posZ), Quaternion.identity).GetComponent<FortressManager>();
            fm.SetFortressDefenseType(1);

            objectRact.RemoveAt(roll);
        }

        for (int x = 0; x < map.supportFortressNum; x++)
        {
            if (objectRact.Count <= 0)
                break;

            int roll = Random.Range(0, objectRact.Count);

            posX = (-startPos) + (objectRact[roll] / 1000 * oneSide);
            posZ = (-startPos) + (objectRact[roll] % 1000 * oneSide);
            FortressManager fm = DCResourceProvider.InstancePrefab(string.Format("obst-{0:000}", 0), transform.position + new Vector3(posX, 0, posZ), Quaternion.identity).GetComponent<FortressManager>();
            fm.SetFortressDefenseType(0);

            objectRact.RemoveAt(roll);
        }

        for (int x = 0; x < map.blockNum; x++)
        {
            if (objectRact.Count <= 0)
                break;

            int roll = Random.Range(0, objectRact.Count);

            posX = -startPos + (objectRact[roll] / 1000 * oneSide);
            posZ = -startPos + (objectRact[roll] % 1000 * oneSide);
            GameObject go = DCResourceProvider.InstancePrefab(string.Format("obst-{0:000}", 5), transform.position + new Vector3(posX, 0, posZ), Quaternion.identity);

            objectRact.RemoveAt(roll);
        }

        Debug.Log("objectRact.Count:" + objectRact.Count);

        for (int x = 0; x < map.nebulaNum; x++)
        {
            if (objectRact.Count <= 0)
                break;

            int roll = Random.Range(0, objectRact.Count);

            posX = -startPos + (objectRact[roll] / 1000 * oneSide);
            posZ = -startPos + (objectRact[roll] % 1000 * oneSide);
            GameObject go = DCResourceProvider.InstancePrefab(string.Format("obst-{0:000}", 6), transform.position + new Vector3(posX, 0, posZ), Quaternion.identity);

            objectRact.RemoveAt(roll);
        }

        // The field radius is the larger requirement plus a 1000-unit margin.
        GameData.stageRadius = maxDist + 1000;
    }

    //전체 오브젝트를 공장 모드로 배치
    public void AllArrangement()
    {
        StageConst stage = GameData.currentStageConst;
        MapConst map = GameData.currentMapConst;
        // Unlike CreateObstruction, ships and nebulae take cells too, because every cell left
        // after the obstacles becomes a ship spawn point.
        int totalCount = map.fortressNum + map.supportFortressNum + map.blockNum + map.nebulaNum + stage.GetTotalShipCount();
        int boxCnt;
        // The side comes straight from the count, with no minimum. For example, 20 objects plus 9
        // is 29, so boxCnt is 6; the 2 by 2 centre stays empty, leaving 32 usable cells.
        float ractHalfDist = CalcMaxRactDist(totalCount + 9, out boxCnt);
        int isFirst = boxCnt / 2 - 1;
        int isEnd = isFirst + ((boxCnt % 2 == 1) ? 2 : 1);

        float startPos = (boxCnt / 2) * oneSide;
        List<Vector3> objectRact = new List<Vector3>();
        for (int z = 0; z < boxCnt; z++)
        {
            for (int x = 0; x < boxCnt; x++)
            {
                if (z < isFirst || z > isEnd || x < isFirst || x > isEnd)
                {
                    // Cells are stored directly as world points, with row index z along world x
                    // and column x along world z.
                    objectRact.Add(new Vector3(transform.position.x - startPos + (z * oneSide), transform.position.y, transform.position.z - startPos + (x * oneSide)));
                }
            }
        }


        int roll = 0;
        for (int x = 0; x < map.fortressNum; x++)
        {
            if (objectRact.Count <= 0)
                break;

            roll = Random.Range(0, objectRact.Count);
            FortressManager go = DCResourceProvider.InstancePrefab(string.Format("obst-{0:000}", 0), objectRact[roll], Quaternion.identity).GetComponent<FortressManager>();
            go.SetFortressDefenseType(1);

            objectRact.RemoveAt(roll);
        }

        for (int x = 0; x < map.supportFortressNum; x++)
        {
            if (objectRact.Count <= 0)
                break;

            roll = Random.Range(0, objectRact.Count);
            FortressManager go = DCResourceProvider.InstancePrefab(string.Format("obst-{0:000}", 0), objectRact[roll], Quaternion.identity).GetComponent<FortressManager>();
            go.SetFortressDefenseType(0);

            objectRact.RemoveAt(roll);
        }

        for (int x = 0; x < map.blockNum; x++)
        {
            if (objectRact.Count <= 0)
                break;

            roll = Random.Range(0, objectRact.Count);
            DCResourceProvider.InstancePrefab(string.Format("obst-{0:000}", 5), objectRact[roll], Quaternion.identity);

            objectRact.RemoveAt(roll);
        }
        for (int x = 0; x < map.nebulaNum; x++)
        {
            if (objectRact.Count <= 0)
                break;

            roll = Random.Range(0, objectRact.Count);
            DCResourceProvider.InstancePrefab(string.Format("obst-{0:000}", 6), objectRact[roll], Quaternion.identity);

            objectRact.RemoveAt(roll);
        }

        //우주선 생성 구역
        shipPositionList.Clear();

        // Draws every remaining cell in random order, so shipPositionList becomes a shuffle of all
        // free cells.
        for (int x = objectRact.Count; x > 0; x--)
        {
            if (objectRact.Count <= 0)
                break;

            roll = Random.Range(0, objectRact.Count);

            shipPositionList.Add(objectRact[roll]);
            objectRact.RemoveAt(roll);
        }

        // The radius is the grid's half-diagonal plus 100.
        GameData.stageRadius = ractHalfDist + 100;
    }

    //팀전용 오브젝트를 공장 모드로 배치
    public void AllTeamArrangement()
    {
        StageConst stage = GameData.currentStageConst;
        MapConst map = GameData.currentMapConst;
        int totalCount = map.fortressNum + map.supportFortressNum + map.blockNum + map.nebulaNum + stage.GetTotalShipCount();
        int boxCnt;
        // The fixed count of 36 always gives a 6 by 6 grid (halfSide 3600, half-diagonal about
        // 5091), whatever the object count. The empty centre is rows and columns 2..3.
        float ractHalfDist = CalcMaxRactDist(36, out boxCnt);                     //현재 창고에서 5대신 6으로 강제 배치 
        int isFirst = boxCnt / 2 - 1;
        int isEnd = isFirst + ((boxCnt % 2 == 1) ? 2 : 1);

        float startPos = (boxCnt / 2) * oneSide;
        List<Vector3> objectRact = new List<Vector3>();
        for (int z = 0; z < boxCnt; z++)
        {
            // The first grid line (x = 0) and the last two (boxCnt-2 and boxCnt-1) are left free
            // of obstacles because the two team spawn rows go there.
            for (int x = 1; x < boxCnt - 2; x++)
            {
                // With columns 1..3 only, 14 cells remain for obstacles: all 6 in column 1, plus
                // rows 0, 1, 4 and 5 in columns 2 and 3.
                if (z < isFirst || z > isEnd || x < isFirst || x > isEnd)
                {
                    objectRact.Add(new Vector3(transform.position.x - startPos + (z * oneSide), transform.position.y, transform.position.z - startPos + (x * oneSide)));
                }
            }
        }


        int roll = 0;
        for (int x = 0; x < map.fortressNum; x++)
        {
            if (objectRact.Count <= 0)
                break;

            roll = Random.Range(0, objectRact.Count);
            FortressManager go = DCResourceProvider.InstancePrefab(string.Format("obst-{0:000}", 0), objectRact[roll], Quaternion.identity).GetComponent<FortressManager>();
            go.SetFortressDefenseType(1);

            objectRact.RemoveAt(roll);
        }

        for (int x = 0; x < map.supportFortressNum; x++)
        {
            if (objectRact.Count <= 0)
                break;

            roll = Random.Range(0, objectRact.Count);
            FortressManager go = DCResourceProvider.InstancePrefab(string.Format("obst-{0:000}", 0), objectRact[roll], Quaternion.identity).GetComponent<FortressManager>();
            go.SetFortressDefenseType(0);

            objectRact.RemoveAt(roll);
        }

        for (int x = 0; x < map.blockNum; x++)
        {
            if (objectRact.Count <= 0)
                break;

            roll = Random.Range(0, objectRact.Count);
            DCResourceProvider.InstancePrefab(string.Format("obst-{0:000}", 5), objectRact[roll], Quaternion.identity);

            objectRact.RemoveAt(roll);
        }

        for (int x = 0; x < map.nebulaNum; x++)
        {
            if (objectRact.Count <= 0)
                break;

            roll = Random.Range(0, objectRact.Count);
            DCResourceProvider.InstancePrefab(string.Format("obst-{0:000}", 6), objectRact[roll], Quaternion.identity);

            objectRact.RemoveAt(roll);
        }

        //우주선 생성 구역
        shipPositionList.Clear();

        List<Vector3> cachingList1 = new List<Vector3>();
        List<Vector3> cachingList2 = new List<Vector3>();

        // The first team's slots lie on column 0 at world z -startPos, and the second team's
        // further along z. The switch uses playerSideFleetNum for both teams.
        switch (stage.playerSideFleetNum)
        {
            case 10:
                // Ten slots per team, spaced half a cell (600) along world x, from -3600 to 1800
                // relative to this object; the second row is 4800 further along z.
                for (int x = 0; x < 10; x++)
                {
                    cachingList1.Add(new Vector3(transform.position.x - startPos + (x * oneSide * 0.5f), transform.position.y, transform.position.z - startPos));
                    cachingList2.Add(new Vector3(transform.position.x - startPos + (x * oneSide * 0.5f), transform.position.y, transform.position.z - startPos + (4 * oneSide)));
                }
                // Only the first team's slots are shuffled; the second team's are appended in
                // order. Entries 0..9 therefore belong to the first team and 10..19 to the second.
                for (int x = cachingList1.Count; x > 0; x--)
                {
                    roll = Random.Range(0, cachingList1.Count);

                    shipPositionList.Add(cachingList1[roll]);
                    cachingList1.RemoveAt(roll);
                }
                for (int x = 0; x < cachingList2.Count; x++)
                {
                    shipPositionList.Add(cachingList2[x]);
                }
                break;
            case 20:
                //현재 창고에서 폭이 10으로 설정되어 있기 때문에 강제로 5로 전환 됨 
                for (int x = 0; x < 10; x++)
                {
                    // Twenty slots per team in two rows of ten, 600 apart. The first team's rows
                    // are at z offsets 0 and 600 from -startPos, the second team's at 4800 and
                    // 5400.
                    cachingList1.Add(new Vector3(transform.position.x - startPos + (x * oneSide * 0.5f), transform.position.y, transform.position.z - startPos));
                    cachingList2.Add(new Vector3(transform.position.x - startPos + (x * oneSide * 0.5f), transform.position.y, transform.position.z - startPos + (8 * oneSide * 0.5f)));
                    cachingList1.Add(new Vector3(transform.position.x - startPos + (x * oneSide * 0.5f), transform.position.y, transform.position.z - startPos + (1 * oneSide * 0.5f)));
                    cachingList2.Add(new Vector3(transform.position.x - startPos + (x * oneSide * 0.5f), transform.position.y, transform.position.z - startPos + (9 * oneSide * 0.5f)));
                }
                // Entries 0..19 are the first team in shuffled order; entries 20..39 are the
                // second team in order.
                for (int x = cachingList1.Count; x > 0; x--)
                {
                    roll = Random.Range(0, cachingList1.Count);

                    shipPositionList.Add(cachingList1[roll]);
                    cachingList1.RemoveAt(roll);
                }
                for (int x = 0; x < cachingList2.Count; x++)
                {
                    shipPositionList.Add(cachingList2[x]);
                }
                break;
            default:
                // Any other fleet size gets five slots per team, a full cell apart, on column 0
                // and column 4.
                for (int x = 0; x < 5; x++)
                {
                    cachingList1.Add(new Vector3(transform.position.x - startPos + (x * oneSide), transform.position.y, transform.position.z - startPos));
                    cachingList2.Add(new Vector3(transform.position.x - startPos + (x * oneSide), transform.position.y, transform.position.z - startPos + (4 * oneSide)));
                }
                for (int x = cachingList1.Count; x > 0; x--)
                {
                    roll = Random.Range(0, cachingList1.Count);

                    shipPositionList.Add(cachingList1[roll]);
                    cachingList1.RemoveAt(roll);
                }
                for (int x = 0; x < cachingList2.Count; x++)
                {
                    shipPositionList.Add(cachingList2[x]);
                }
                break;
        }

        GameData.stageRadius = ractHalfDist + 100;
    }

    public void Teamarrangement()
    {

    }

    //최대 범위 구하기 (계산)
    float CalcMaxRactDist(int count, out int boxCnt)
    {
        // Finds the smallest square grid that holds count cells, then the distance from its centre
        // to a corner. For example, 29 gives boxCnt 6, halfSide 3600 and a result of about 5091.
        boxCnt = Mathf.CeilToInt(Mathf.Sqrt(count));
        float halfSide = (boxCnt * oneSide) / 2f;

        return Mathf.Sqrt(halfSide * halfSide * 2);
    }

    //최대 범위 구하기 (고차)
    int CalcRactX(float dist)
    {
        // Reverse of CalcMaxRactDist: d times √2 is the side of a square whose half-diagonal is d.
        // For example, d = 3000 gives about 4243 / 1200, rounded up to 4 cells.
        float halfSide = Mathf.Sqrt(dist * dist * 2f);
        return Mathf.CeilToInt(halfSide / oneSide);
    }

    //실제 우주선 생성
    public void CreateSurvivalMainShip()
    {
        // Clears any earlier ships before making the player's ship on team none, the same team
        // SurvivalCreate gives its opponents.
        ssMaker.ClearShipList();
        ssMaker.MakePlayerShip(DCTeamType.none);

        // Uses the first spawn point and removes it so later placements cannot reuse it.
        ssMaker.SetPlaceMainShips(shipPositionList[0]);
        shipPositionList.RemoveAt(0);
    }

    public void CreateTeamMainShip()
    {
        ssMaker.ClearShipList();
        ssMaker.MakePlayerShip(DCTeamType.alliance);

        // After AllTeamArrangement, entry 0 is a random slot among the first team's.
        ssMaker.SetPlaceMainShips(shipPositionList[0]);

        shipPositionList.RemoveAt(0);
    }

    public void CreateMainShip()
    {
        ssMaker.ClearShipList();

        bool isTeam = false;
        // A protect goal anywhere in the stage makes the player alliance. Otherwise survival
        // stages use team none and all other stages alliance.
        for (int x = 0; x < GameData.currentStageConst.goal.Length; x++)
        {
            if (GameData.currentStageConst.goal[x].goalType == StageConst.GoalType.protect)
            {
                isTeam = true;
                break;
            }
        }

        if (isTeam)
            ssMaker.MakePlayerShip(DCTeamType.alliance);
        else
            ssMaker.MakePlayerShip(GameData.currentStageConst.stageType == StageConst.StageType.survival ? DCTeamType.none : DCTeamType.alliance);

        ssMaker.SetPlaceMainShips(shipPositionList[0]);
        shipPositionList.RemoveAt(0);
    }

    public void SurvivalCreate(bool isBox = false)
    {
        ssMaker.SetTargetter(DCTeamType.none);
        // Makes one fewer ship than currentStageMaxShip, all on team none, tagged EnemyShip.
        ssMaker.MakeShip(GameData.currentStageMaxShip - 1, DCTeamType.none, "EnemyShip", isBox);
    }

    //상대 우주선 배치
    public void OtherShipPlace()
    {
        ssMaker.PlaceShip();
    }

    public void OtherShipBoxPlace()
    {
        ssMaker.BoxPlaceShip();
    }

    public void MakeBattleField()
    {
        // The radius is 500 beyond stageRadius, which the arrangement methods set. 300 goes in the
        // argument that ReSumeBattleField fills with a goal's fieldTime.
        bfArea.MakeBattleField(GameData.stageRadius + 500, 300);
    }

    public void ResumeBattleField()
    {
        bfArea.isPlay = true;
    }

    public void StopBattleField()
    {
        bfArea.isPlay = false;
    }

    void ReSumeBattleField(float time)
    {
        // A positive fieldTime rebuilds the field with that time; zero or less only pauses it.
        if (time > 0f)
        {
            bfArea.MakeBattleField(GameData.stageRadius + 500, time);
        }
        else
        {
            bfArea.isPlay = false;
        }
    }

    //실제 우주선 생성
    public void TeamCreate(bool isBox = false)
    {
        ssMaker.SetTargetter(DCTeamType.alliance);
        // Makes one fewer ship than playerSideFleetNum, tagged AllianceShip.
        ssMaker.MakeShip(GameData.currentStageConst.playerSideFleetNum - 1, DCTeamType.alliance, "AllianceShip", isBox);
    }

    public void EnemyCreate(bool isBox = false)
    {
    	// Uses the full enemySideFleetNum, with nothing subtracted as in TeamCreate.
    	ssMaker.MakeShip(GameData.currentStageConst.enemySideFleetNum, DCTeamType.enemy, "EnemyShip", isBox);
    }

    public void ActiveLine(bool b)
    {
        // The line is switched on or off before the in or out animation is played on it.
        backLine.SetActive(b);
        if (b)
            backLine.GetComponent<CamInOutAnimation>().InterPlay(1f);
        else
            backLine.GetComponent<CamInOutAnimation>().OuterPlay(1f);
    }

    public bool CheckOutLine(Vector3 point)
    {
        return bfArea.CheckOutLine(point);
    }

    public void GoalStart()
    {
        // Once every goal is done, nothing is set up, but CONTINUE is still sent at the end.
        if (GameData.currentStageConst.goal.Length > GameData.goalClearLevel)
        {
            goalCondition = GameData.currentStageConst.goal[GameData.goalClearLevel].goalType;
            float semiFieldTime = GameData.currentStageConst.goal[GameData.goalClearLevel].fieldTime;
            // Reset so that goal types without a target, such as destroyAll and survive, do not
            // keep the previous one.
            goalTarget = null;
            isGoal = true;

            GameObject go;
            TrackingPointForMap tp;

            string textMsg = string.Empty;

            switch (goalCondition)
            {
                case StageConst.GoalType.move:
                    // Move goals also halt every AI ship further down, so only the player acts
                    // while heading to the waypoint.
                    StopBattleField();                              //이동에는 전장이 없으니 중지 시킴                	
                    GameData.isStopAI = true;
                    goalTarget = GameData.currentStageConst.GetObjectFromGoal(GameData.goalClearLevel);

                    go = DCResourceProvider.InstancePrefab("wayPoint");
                    // The waypoint is parented under the target; Update removes it with
                    // goalTarget.ClearChild on arrival.
                    go.transform.SetParentAndReset(goalTarget, true, true, true);
                    tp = go.AddComponent<TrackingPointForMap>();
                    tp.pointType = TrackingPointForMap.PointType.passPoint;

                    textMsg = Localization.Get("obj-st01");

                    arrow = DCResourceProvider.InstancePrefab("wayArrow");
                    // The arrow follows the player fleet and points at the waypoint; Update
                    // destroys it on arrival.
                    arrow.transform.SetParentAndReset(GameData.playerFleet, true, false, false);
                    arrow.GetComponent<LookAtDirection>().target = go.transform;

                    ssMaker.AllAIShipSetActive(false);              //AI 모두 동작 멈춤
                    break;
                case StageConst.GoalType.destroy:
                    // Destroy goals never start the countdown. Only protect, destroyAll and
                    // survive set isPlayLimits, the same cases Update counts down.
                    ReSumeBattleField(semiFieldTime);                               //여유시간없이 바로 플레이 함
                    GameData.isStopAI = false;
                    goalTarget = GameData.currentStageConst.GetObjectFromGoal(GameData.goalClearLevel);

                    go = DCResourceProvider.InstancePrefab("attackPoint", goalTarget.gameObject);
                    go.transform.SetParentAndReset(goalTarget, true);

                    textMsg = Localization.Get("obj-depeatSpecEnemy");

                    ssMaker.AllAIShipSetActive(true);              //AI 모두 동작
                    if (GameData.isPVPMode == 0)
                        UICampaignTopInfo.Instance.SetDefeatSpecText(0, GameData.currentStageConst.winCondition.specObjToDestroy.Length);
                    break;
                case StageConst.GoalType.protect:
                    ReSumeBattleField(semiFieldTime);                               //여유시간없이 바로 플레이 함
                    if (GameData.currentStageConst.timeLimits > 0f)
                    {
                        ResetTimeLimits();
                        isPlayLimits = true;
                    }

                    GameData.isStopAI = false;
                    goalTarget = GameData.currentStageConst.GetObjectFromGoal(GameData.goalClearLevel);

                    Debug.Log("goalTarget : " + goalTarget.name);

                    go = DCResourceProvider.InstancePrefab("defensePoint", goalTarget.gameObject);
                    go.transform.SetParentAndReset(goalTarget, true);

                    textMsg = Localization.Get("obj-defenseBase");

                    // The loop starts at 1, so entry 0 of spaceShipList is never given the protect
                    // target. Every other alliance AI ship guards goalTarget.
                    for (int x = 1; x < ssMaker.spaceShipList.Count; x++)
                    {
                        AIManager aim = ssMaker.spaceShipList[x].GetComponent<AIManager>();

                        if (aim && aim.teamType == DCTeamType.alliance)
                            aim.protectTarget = goalTarget;
                    }

                    ssMaker.AllAIShipSetActive(true);              //AI 모두 동작
                    break;
                case StageConst.GoalType.destroyAll:
                    ReSumeBattleField(semiFieldTime);                               //여유시간없이 바로 플레이 함
                    if (GameData.isPVPMode == 0)
                        UICampaignTopInfo.Instance.SetDefeatAllText(0, GameData.currentStageConst.enemySideFleetNum);

                    if (GameData.currentStageConst.timeLimits > 0f)
                    {
                        ResetTimeLimits();
                        isPlayLimits = true;
                    }

                    GameData.isStopAI = false;
                    textMsg = Localization.Get("obj-defeatAll");
                    ssMaker.AllAIShipSetActive(true);              //AI 모두 동작
                    break;
                case StageConst.GoalType.survive:
                    ReSumeBattleField(semiFieldTime);                               //여유시간없이 바로 플레이 함

                    if (GameData.currentStageConst.timeLimits > 0f)
                    {
                        ResetTimeLimits();
                        isPlayLimits = true;
                    }

                    GameData.isStopAI = false;
                    textMsg = Localization.Get("obj-survive");
                    ssMaker.AllAIShipSetActive(true);              //AI 모두 동작
                    break;
            }

            // Each goal start opens a new MsgObjectBox under UIAnchor. textMsg stays empty for
            // goal types with no case above.
            GameObject msgUIGo = MenuProvider.Instance.InstanceMenu("MsgObjectBox", "UIAnchor").gameObject;
            UIMsgObjectBox msg = msgUIGo.GetComponent<UIMsgObjectBox>();
            msg.InitMsg(textMsg);
        }

        GameControl.Instance.currentFsm.SendEvent("CONTINUE");
    }

    public void ResetTimeLimits()
    {
        // The backup is truncated and the countdown kept exact. For example, a limit of 90.5 gives
        // a backup of 90, and the first update comes once 89 or less remains.
        backupTimeLimits = (int)GameData.currentStageConst.timeLimits;
        timeLimits = GameData.currentStageConst.timeLimits;
    }

    IEnumerator WaitSendEvent(float wait, string send)
    {
        // Delays an FSM event by the given seconds; it must be started as a coroutine to wait.
        yield return new WaitForSeconds(wait);

        GameControl.Instance.currentFsm.SendEvent(send);
    }

    public Transform GetGoalTarget()
    {
        return goalTarget;
    }

    public void GoalClear()
    {
        // The level is raised before GOALCLEAR is sent, so a GoalStart that follows reads the next
        // goal.
        GameData.goalClearLevel++;
        GameControl.Instance.currentFsm.SendEvent("GOALCLEAR");
    }

    void ShipDestroy()
    {
        if (isGoal)
        {
            // Only destroy and destroyAll goals set this; protect ends the stage directly below,
            // and other goal types ignore ship losses.
            bool isGoalClear = false;

            switch (goalCondition)
            {
                case StageConst.GoalType.destroy:
                    if (GameData.currentStageConst.winCondition.CheckToDestroy())
                        isGoalClear = true;

                    if (GameData.isPVPMode == 0)
                        UICampaignTopInfo.Instance.SetDefeatSpecText(GameData.currentStageConst.winCondition.specObjToDestroy.Length - GameData.currentStageConst.winCondition.GetCountToDestroy(), GameData.currentStageConst.winCondition.specObjToDestroy.Length);
                    break;
                case StageConst.GoalType.destroyAll:
                    if (GameData.isPVPMode == 0)
                    {
                        // In survival stages the opposing ships are team none, so the remaining
                        // count comes from that team instead of enemy.
                        if (GameData.currentStageConst.stageType == StageConst.StageType.survival)
                            UICampaignTopInfo.Instance.SetDefeatAllText(GameData.currentStageConst.enemySideFleetNum - ssMaker.GetShipCountAtTeam(DCTeamType.none), GameData.currentStageConst.enemySideFleetNum);
                        else
                            UICampaignTopInfo.Instance.SetDefeatAllText(GameData.currentStageConst.enemySideFleetNum - ssMaker.GetShipCountAtTeam(DCTeamType.enemy), GameData.currentStageConst.enemySideFleetNum);
                    }

                    if (ssMaker.CheckAllShipClear())
                        isGoalClear = true;
                    break;
                case StageConst.GoalType.protect:
                    // Losing the protected side ends in GAMEOVER. Defeating every opponent while
                    // it survives ends in GAMECLEAR.
                    if (!GameData.currentStageConst.winCondition.CheckToSurvive())
                    {
                        GameControl.Instance.currentFsm.SendEvent("GAMEOVER");
                    }
                    else
                    {
                        if (GameData.currentStageConst.winCondition.CheckDefeatAll())
                        {
                            GameControl.Instance.currentFsm.SendEvent("GAMECLEAR");
                        }
                    }
                    break;
            }

            if (isGoalClear)
            {
                // For example, with 3 goals at level 1, 2 < 3, so the next goal follows; at level
                // 2 the stage is cleared instead.
                if (GameData.goalClearLevel + 1 < GameData.currentStageConst.goal.Length)
                {
                    isGoal = false;

                    GoalClear();
                }
                else
                    GameControl.Instance.currentFsm.SendEvent("GAMECLEAR");
            }
        }
    }
}
