using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Object = UnityEngine.Object;

namespace Tests
{
    public class Jobs_BattleTests
    {
        readonly ITestOutputHelper log;
        public Jobs_BattleTests(ITestOutputHelper log) { this.log = log; }

        static void ArrangeFleet(params string[] shipIds)
        {
            var user = DataClass.Instance.userData;
            foreach (var id in shipIds)
            {
                var ship = new StarShipData(ConstData<StarShipConst>.dict[id], 0);
                ship.weaponList[0] = "p-laser-01";
                user.shipList.Add(ship);
                StarShipData.dict[ship.shipUId] = ship;
                Assert.True(user.AutoAssignToFormation(ship.shipUId, user.currentFleetNum.Val));
            }
        }

        [Fact]
        public void Spike()
        {
            GameHost.Boot();
            ArrangeFleet("s-laser-03", "s-laser-03", "s-laser-03");
            var o = GameHost.Lines("open MenuPlanetSelect", "tap UIPlanetSelect.ButtonAct_Select 0",
                "tap FsmMain.ShipBonusDataUpdate", "tap FsmMain.SetCampaignEnemyAvgStat", "tap FsmMain.SetCampaignBossAvgStat",
                "tap GameControl.PushFsmEntity FsmCampaign");
            var fc = Object.FindObjectOfType<FsmCampaign>();
            foreach (var m in new Action[] { fc.GameInit, fc.GameIntroDlg, fc.GameIntro, fc.SurvivalCreate, fc.GameReady, fc.BattleStart, fc.GameGoalStart })
            {
                try { m(); Engine.Step(); } catch (Exception e) { log.WriteLine(m.Method.Name + ": " + e); }
            }
            var sw = System.Diagnostics.Stopwatch.StartNew();
            { var en = Object.FindObjectOfType<SpaceShipMaker>().spaceShipList.Last(); GameData.playerFleet.GetComponent<SpaceFleetDataManager>().WarpSpaceShip(en.position + new Vector3(300, 0, 0)); }
            for (int i = 0; i < 60 && !PlayMakerFSM.SentEvents.Contains("GAMECLEAR") && !PlayMakerFSM.SentEvents.Contains("GAMEOVER"); i++)
            {
                var enemy = Object.FindObjectOfType<SpaceShipMaker>().spaceShipList.Where(f => f != null && f != GameData.playerFleet)
                    .OrderBy(f => (f.position - GameData.playerFleet.position).sqrMagnitude).FirstOrDefault();
                if (enemy != null) GameData.playerFleet.GetComponent<BattleShipController>().SetTarget(enemy.position);
                GameHost.Lines("wait 1");
                if (i % 3 == 0) {
                log.WriteLine($"t={Time.time:F1} ms={sw.ElapsedMilliseconds} objs={Object.FindObjectsOfType<Transform>().Length} cols={Object.FindObjectsOfType<Collider>().Length} rb={Object.FindObjectsOfType<Rigidbody>().Length}");
                foreach (var f in Object.FindObjectOfType<SpaceShipMaker>().spaceShipList)
                    if (f != null) log.WriteLine($"  {f.name} pos={f.position} ships={f.GetComponent<SpaceFleetDataManager>().GetCount()} hp={string.Join("/", f.GetComponentsInChildren<SpaceShipDamage>().Select(d => d.currentHP))} launchers={string.Join("/", f.GetComponentsInChildren<Launcher>().Select(l => l.cannon.Count + ":" + l.isFire))}");
                }
            }
            o += GameHost.Lines("screen");
            log.WriteLine(o);
            log.WriteLine("scene prefab: " + (Resources.Load<GameObject>("scene/battle") != null) + " cur=" + Engine.CurrentScene + " roots=" + string.Join(",", Engine.Roots().Select(r => r.name)));
            foreach (var e in Engine.Exceptions.Take(20)) log.WriteLine(e.ToString());
            log.WriteLine(string.Join(",", PlayMakerFSM.SentEvents));
        }
    }
}
