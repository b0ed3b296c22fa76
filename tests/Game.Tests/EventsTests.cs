/*
 * Tests for scripted events, conditions, tasks, doors and switches, rest points, warps and the
 * map. Town tests enter "StarRiver town" through Town and place the player with At and Teleport,
 * which count from ST_PlayerBorn. They then drive keys and read saved object states through
 * LMapStatus. Logic tests run on a "GateLoading" host with no server and build a fresh status with
 * NewPlayer. They then call EventManager, ConditionsManager and LPlayerTaskStatus directly. The UI
 * list pools are static, so they are reset before each town is entered.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Game events and conditions, tasks, doors and switches, rest points, warps, the map.</summary>
    public class EventsTests
    {
        /// <summary>The town (StarRiver town) entered with a new game, the UI list pools made afresh.</summary>
        static HostRun Town()
        {
            PropsTests.ResetUIPool();
            return GateRun.Enter("StarRiver town");
        }

        static GameObject Obj(string name)
        {
            // Scene objects are looked up by name in the current gate controller's object list, so
            // these helpers work only after the gate has loaded.
            return LMapStatus.GetCurrentGateController().allObjList[name];
        }

        /// <summary>The x of a town place: x units left of the town's start.</summary>
        static float At(float x)
        {
            // Positive arguments go left: At(38) is 38 units less in x than ST_PlayerBorn, and
            // At(70) lies 32 units further left than At(38).
            return Obj("ST_PlayerBorn").transform.position.x - x;
        }

        /// <summary>Puts the player on the ground x units left of the town's start and lets the camera and the objects near it catch up.</summary>
        static void Teleport(HostRun run, float x)
        {
            // The height of 0.05 sets the player just above the ground line, with z 0 keeping it
            // in the play plane.
            GateRun.Player.transform.position = new Vector3(At(x), 0.05f, 0);
            // Sixty steps let the camera and the triggers near the new place react before the
            // caller acts.
            run.Do("wait 60");
        }

        /// <summary>At the rest point x units left of the town's start, R opens its door and the rest menu; Escape leaves it.</summary>
        static void Rest(HostRun run, float x)
        {
            Teleport(run, x);
            // Five steps between keys give the door and menu time to open before Escape closes the
            // menu.
            run.Do("key R", "wait 5", "key Escape", "wait 5");
        }

        /// <summary>A new game whose current player has a status (RoleID 540) and, with body, an object in the scene.</summary>
        static IMRole NewPlayer(bool body)
        {
            // CreateNewStatus starts a new game, so no role exists until the one below is added
            // under the current player's name.
            StatusManager.Instance.CreateNewStatus();
            IMRole role = new IMRole { Name = LPlayerStatus.CurrentPlayer, RoleID = 540 };
            StatusManager.Instance.GStatus.RoleStatusList.Add(role);
            // The stored player object is cleared before the role is returned.
            LPlayerStatus.player = null;
            // With body, a scene object named after the current player exists, which the gold
            // condition test needs.
            if (body)
                new GameObject(LPlayerStatus.CurrentPlayer);
            return role;
        }

        static EGateGameEvent Event(int index, GameEventType name, string par)
        {
            // Only the first parameter is set; each event used here takes at most one.
            return new EGateGameEvent { IndexID = index, EventName = name, Paramet1 = par };
        }

        [Fact]
        public void ALeverTurnsTheSwitchThatOpensTheDoorBehindIt()
        {
            using (HostRun run = Town())
            {
                IMRole role = LPlayerStatus.GetCurrentPlayerStatus();
                double gold = role.Gold;
                // The random lock for entity 5001 must hold four digits, each from 0 to 9.
                Assert.Contains(StatusManager.Instance.GStatus.RandomLockList, l => l.EntityID == 5001 && new[] { l.Num1, l.Num2, l.Num3, l.Num4 }.All(n => n >= 0 && n <= 9));
                // Walking left 100 steps reaches the lever; R pulls it and 90 steps let switch and
                // door finish moving.
                run.Do("key A 100", "wait 5", "key R", "wait 90");
                Assert.Equal(1, Obj("EV_Switch1").GetComponent<SwitchObjCtr>().CurrentStep);
                Assert.Equal(1, Obj("EV_Door1").GetComponent<DoorObj>().CurrentStep);
                Assert.Equal(gold + 25, role.Gold);
                Assert.Contains("BottomNotificationBox/LbMsg: item_1+25##", run.Output);
                // The door's saved status has Tag 1, which lets its open state outlast a reload.
                Assert.Equal(1, LMapStatus.FindObjectStatus<IMObjectBase>("EV_Door1").Tag);
                // Pulling again changes nothing: the step stays 1 and the 25 gold is not paid
                // twice.
                run.Do("wait 30", "key R", "wait 90");
                Assert.Equal(1, Obj("EV_Switch1").GetComponent<SwitchObjCtr>().CurrentStep);
                Assert.Equal(gold + 25, role.Gold);
                Assert.Empty(EngineLoop.Exceptions);
            }
        }

        [Fact]
        public void ATaskIsTakenCountedAndRewardedAtItsGiver()
        {
            PropsTests.ResetUIPool();
            using (HostRun run = GateRun.Enter())
            {
                IMRole role = LPlayerStatus.GetCurrentPlayerStatus();
                double gold = role.Gold;
                // On foot from Silent_Creek's start, left into the town and on to the task giver.
                GameObject player = GateRun.Player;
                // The town is loaded next to Silent_Creek first, so the walk can cross into it.
                Assert.True(EngineLoop.RunUntil(() => LMapStatus.LoadedGateList.Contains("StarRiver town"), 600));
                // The walk stops once the town is current and the player is within half a unit
                // right of At(3), where the task giver stands.
                GateRun.Walk(KeyCode.A, () => LMapStatus.CurrentGateName == "StarRiver town" && player.transform.position.x < At(3) + 0.5f, 900);
                run.Do("wait 5", "key R", "wait 5");
                // Single also shows that talking took the task exactly once.
                IMRoleTask task = role.TaskList.Single(t => t.TaskTemplateID == 5001);
                Assert.Equal(IMRoleTaskState.Progress, task.State);
                // The dummy is killed directly, with the player as killer, so the task counts it.
                Obj("EV_Dummy").GetComponent<CharCtr>().CharDead(GateRun.Player);
                run.Do("wait 30");
                Assert.Equal(IMRoleTaskState.Completed, task.State);
                Assert.Equal(1, task.ExcuteList.Single().TargetNum);
                // Completing the task pays nothing; the reward waits for the next talk.
                Assert.Equal(gold, role.Gold);
                run.Do("key R", "wait 5");
                Assert.Equal(IMRoleTaskState.GetRewards, task.State);
                Assert.Equal(gold + 100, role.Gold);
                // A second talk after the reward pays no more and adds no second copy of the task.
                run.Do("wait 30", "key R", "wait 5");
                Assert.Equal(gold + 100, role.Gold);
                Assert.Single(role.TaskList, t => t.TaskTemplateID == 5001);
            }
        }

        [Fact]
        public void TheArchiveSpotOpensTheArchivePage()
        {
            using (HostRun run = Town())
            {
                Teleport(run, 30);
                run.Do("key R");
                // The archive spot opens Page_Archive within 10 steps of R.
                Assert.True(run.RunUntilShown("[show] Page_Archive", 10));
            }
        }

        [Fact]
        public void ARestPointOpensTheRestMenuWhoseTransferWarpsToTheOtherRestPoint()
        {
            using (HostRun run = Town())
            {
                GameObject player = GateRun.Player;
                // Visiting the first rest point opens its door, which makes it a transfer target
                // later.
                Rest(run, 38);
                Teleport(run, 68);
                Assert.True(player.GetComponent<PlayerController>().InRestPoint);
                // Output before this point is skipped, so the checks below only see what this
                // visit shows.
                int from = run.Output.Length;
                run.Do("key R", "wait 5");
                Assert.Contains("[show] Page_Rest", run.Output.Substring(from));
                Assert.Equal(1, Obj("EV_RestDoor2").GetComponent<DoorObj>().CurrentStep);
                // The second rest door's saved status keeps Tag 1 and its rest value "rest_3".
                Assert.Contains(LMapStatus.GetCurrentStageStatus().ObjectStatusList, o => o.Name == "EV_RestDoor2" && o.Tag == 1 && o.Value == "rest_3");
                // Three S presses move down to the fourth entry of the rest menu, and Return opens
                // the rest selection.
                run.Do("key S", "key S", "key S", "key Return", "wait 5");
                string shown = run.Output.Substring(from);
                Assert.Contains("[show] Page_SelectRest", shown);
                Assert.Contains("/StarRiver town*rest__43000021/Bg/Text: (1)", shown);
                Assert.Contains("/starriver town*ST_Door1/Bg/Text: (2)", shown);
                // The warp goes to the first rest door at At(40), two units beyond the rest point
                // it belongs to.
                float door = At(40);
                // S moves to the second listed place and Return confirms it.
                run.Do("key S", "key Return");
                Assert.True(EngineLoop.RunUntil(() => Mathf.Abs(player.transform.position.x - door) < 0.1f, 300), "at " + player.transform.position);
                run.Do("wait 90");
                Assert.Equal("StarRiver town", LMapStatus.CurrentGateName);
                // After the warp the game is unpaused and the player controller is enabled again,
                // so play goes on in the same gate.
                Assert.False(LGame.IsPaused);
                Assert.True(player.GetComponent<PlayerController>().enabled);
                Assert.Empty(EngineLoop.Exceptions);
            }
        }

        [Fact]
        public void TheMapShowsTheBlockPansZoomsAndTeleportsBetweenTheRestDoors()
        {
            using (HostRun run = Town())
            {
                GameObject player = GateRun.Player;
                Rest(run, 38);
                Rest(run, 68);
                // The point At(42) is visited after both rest doors have been opened.
                Teleport(run, 42);
                Assert.Contains("Page_BattleUI/MiniMap/TextMapName: " + LLanguageInfo.GetValue("ui_3") + ":(1)", run.Output);
                List<IMMapGrid> grids = LMapStatus.GetCurrentStageStatus().MapGridList;
                // The map grid that holds At(42) is marked visited, while no grid lying wholly
                // left of At(70) is, so only walked-through blocks count.
                Assert.Contains(grids, g => g.HaveBeenTo && g.StartX <= At(42) && At(42) < g.StartX + g.Width);
                Assert.DoesNotContain(grids, g => g.HaveBeenTo && g.StartX + g.Width <= At(70));

                // R at this point opens the large map.
                run.Do("key R");
                Assert.True(run.RunUntilShown("[show] Page_MaxMap", 10));
                Camera map = LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>().MaxMapCamera;
                // The map camera starts centred on the player, to one decimal place.
                Assert.Equal(At(42), map.transform.position.x, 1);
                // Two steps of J pan the map 20 units left, from At(42) to At(62).
                run.Do("key J 2");
                Assert.Equal(At(62), map.transform.position.x, 1);
                // O zooms out: 3 steps reach an orthographic size of 22, and 10 steps of P bring
                // it back to 20.
                run.Do("key O 3");
                Assert.Equal(22f, map.orthographicSize);
                run.Do("key P 10");
                Assert.Equal(20f, map.orthographicSize);
                // Return teleports to the rest door nearest the map view, at At(70), and unpauses
                // the game once the player arrives.
                run.Do("key Return");
                Assert.True(EngineLoop.RunUntil(() => !LGame.IsPaused && Mathf.Abs(player.transform.position.x - At(70)) < 0.1f, 300), "at " + player.transform.position);
                // Page_BattleUI must show again after the last time the map page was shown.
                Assert.Contains("[show] Page_BattleUI", run.Output.Substring(run.Output.LastIndexOf("[show] Page_MaxMap")));
                Assert.Empty(EngineLoop.Exceptions);
            }
        }

        [Fact]
        public void TransportTriggersSendThePlayerWithinTheTownAndToAnotherGate()
        {
            using (HostRun run = Town())
            {
                GameObject player = GateRun.Player;
                Teleport(run, 18);
                // From At(18), walking left enters the in-town transport, which sets the player
                // down at At(50).
                run.Do("key A 60");
                Assert.True(EngineLoop.RunUntil(() => !LGame.IsPaused && Mathf.Abs(player.transform.position.x - At(50)) < 0.1f, 300), "at " + player.transform.position);
                Teleport(run, 22.5f);
                // From At(22.5), the second trigger sends the player to Silent_Creek; the wait
                // ends once the gate change is over.
                run.Do("key A 20");
                Assert.True(EngineLoop.RunUntil(() => LMapStatus.CurrentGateName == "Silent_Creek" && !LMapStatus.InGateChange, 600));
                // The player arrives at x ≈ 5 in Silent_Creek and the game is not paused.
                Assert.Equal(5f, player.transform.position.x, 1);
                Assert.False(LGame.IsPaused);
                Assert.Empty(EngineLoop.Exceptions);
            }
        }

        [Fact]
        public void AnEnteredGateLoadsItsNeighboursAndWalkingIntoOneMakesItCurrent()
        {
            using (HostRun run = GateRun.Enter())
            {
                GameObject player = GateRun.Player;
                // Entering Silent_Creek also loads its neighbour, the town.
                Assert.True(EngineLoop.RunUntil(() => LMapStatus.LoadedGateList.Contains("StarRiver town"), 600));
                // On foot from the start across the edge, down onto the town's ground.
                Assert.Equal("Silent_Creek", LMapStatus.CurrentGateName);
                // Three hundred steps of A cross the edge and drop onto the town ground, which
                // makes the town current.
                run.Do("key A 300");
                Assert.Equal("StarRiver town", LMapStatus.CurrentGateName);
                Assert.Equal("StarRiver town", LMapStatus.GetCurrentGateController().name);
                // The town's music clip plays once it is current.
                Assert.True(EngineLoop.RunUntil(() => LWeather.GetSoundListener().GetComponent<AudioSource>().clip.name == "StarRiverTown", 180));
                // Sorting makes the check independent of load order: exactly these two gates are
                // loading or loaded.
                Assert.Equal(new[] { "Silent_Creek", "StarRiver town" }, LMapStatus.LoadingAndLoadedGateList.OrderBy(n => n).ToArray());
                Assert.InRange(player.transform.position.x, -150f, -20f);
                // The player stands at y ≈ -0.5, the town's lower ground.
                Assert.Equal(-0.5f, player.transform.position.y, 1);
                // Back to the right, a hop onto Silent_Creek's higher ground makes it current again.
                InputFeed.Press(KeyCode.D);
                // D stays held through the waits while Space jumps, so the player hops up onto
                // Silent_Creek's ground.
                run.Do("wait 60", "key Space 10", "wait 60");
                InputFeed.Release(KeyCode.D);
                Assert.Equal("Silent_Creek", LMapStatus.CurrentGateName);
                // The player is back right of x = -18, on Silent_Creek's ground.
                Assert.True(player.transform.position.x > -18f, "at " + player.transform.position);
                Assert.Empty(EngineLoop.Exceptions);
            }
        }

        [Fact]
        public void EventsRunInIndexOrderAndAFailingOneDoesNotStopTheRest()
        {
            using (HostRun run = new HostRun("GateLoading", server: false))
            {
                IMRole role = NewPlayer(false);
                // The events are listed out of index order, 3, 1, 2 and 4, so only sorting by
                // IndexID can produce the state checked below.
                List<EGateGameEvent> events = new List<EGateGameEvent>
                {
                    Event(3, GameEventType.TasksFailed, "5001"),
                    Event(1, GameEventType.ReceiveTasks, "5001"),
                    Event(2, GameEventType.OpenTheDoor, ""),
                    Event(4, GameEventType.GetGold, "50"),
                };
                List<string> errors = new List<string>();
                // Error logs are gathered only during the call; the handler is removed right after
                // so it does not see other tests.
                Application.LogCallback log = (text, trace, type) => { if (type == LogType.Error) errors.Add(text); };
                Application.logMessageReceived += log;
                EventManager.ExcuteAllEvent(events, null);
                Application.logMessageReceived -= log;
                // ReceiveTasks, index 1, ran before TasksFailed, index 3, so there was a task to
                // fail.
                Assert.Equal(IMRoleTaskState.Failure, role.TaskList.Single().State);
                // The expected total includes GetGold's 50, so index 4 still ran after
                // OpenTheDoor, index 2, failed.
                Assert.Equal(350.0, role.Gold);
                // The single logged error names OpenTheDoor, the event given no parameter.
                Assert.StartsWith("执行游戏事件出错:OpenTheDoor", errors.Single());
            }
        }

        [Fact]
        public void AConditionThatFailsFailsTheList()
        {
            using (HostRun run = new HostRun("GateLoading", server: false))
            {
                List<EGameCondition> conditions = new List<EGameCondition>
                {
                    new EGameCondition { SystemVariable = SystemParams.UnreceivedTask, CompareType = "contains", TargetValue = "5001" },
                    new EGameCondition { SystemVariable = SystemParams.PlayerGold, CompareType = "GreaterAndEqual", TargetValue = "500" },
                };
                NewPlayer(false);
                // A fresh status with no body fails the list.
                Assert.False(ConditionsManager.AllConditionsAgreedEx(conditions));
                // With a body and exactly 500 gold, GreaterAndEqual holds and task 5001 is still
                // unreceived, so both conditions agree.
                NewPlayer(true).Gold = 500;
                Assert.True(ConditionsManager.AllConditionsAgreedEx(conditions));
                LPlayerTaskStatus.TaskReceive(LBase.Get<ETask>(5001));
                // Taking task 5001 makes the "contains" check on unreceived tasks fail, and with
                // it the whole list.
                Assert.False(ConditionsManager.AllConditionsAgreedEx(conditions));
                // An empty condition list agrees.
                Assert.True(ConditionsManager.AllConditionsAgreed(new List<OneConditions>()));
            }
        }

        [Fact]
        public void AKillStepIsCountedOncePerKillOfItsMonster()
        {
            using (HostRun run = new HostRun("GateLoading", server: false))
            {
                IMRole role = NewPlayer(false);
                ETask task = LBase.Get<ETask>(5001);
                LPlayerTaskStatus.TaskReceive(task);
                // Receiving the same task twice still leaves one task, as Single below requires.
                LPlayerTaskStatus.TaskReceive(task);
                IMRoleTaskExcute step = role.TaskList.Single().ExcuteList.Single();
                // Of the three kill reports, only the one spelled exactly like the target may
                // count; another monster and the lower-case spelling add nothing.
                foreach (string killed in new[] { "Monster_Other", "Monster_Dummy", "monster_dummy" })
                {
                    TaskContext context = new TaskContext();
                    // The parameter key is the enum's name as text, the same key the sweep reads
                    // for KillMonster.
                    context.SetParamsValue(TaskExcuteType.KillMonster.ToString(), killed);
                    LPlayerTaskStatus.TaskExcuteSweep(context, TaskExcuteType.KillMonster);
                }
                Assert.Equal(1, step.TargetNum);
                Assert.Equal("Monster_Dummy", step.TargetValue);
                // After the sweep alone, the count reads 1 while the task stays in Progress.
                Assert.Equal(IMRoleTaskState.Progress, role.TaskList.Single().State);
            }
        }

        [Fact]
        public void ObjectStatesAreKeptWhenTheGateLoadsAgain()
        {
            using (HostRun run = Town())
            {
                IMRole role = LPlayerStatus.GetCurrentPlayerStatus();
                // The lever is pulled and its 25 gold paid before the gold is read, so reloading
                // must not pay it again.
                run.Do("key A 100", "wait 5", "key R", "wait 90");
                double gold = role.Gold;
                // The totem is killed so its removal can be checked after the reload.
                Obj("EV_Totem").GetComponent<ObjStatus>().Die();
                LMapStatus.EnterGate("StarRiver town");
                // The test first waits for the gate change to begin, then for it to end, so it
                // cannot pass on the state from before the reload.
                Assert.True(EngineLoop.RunUntil(() => LMapStatus.InGateChange, 300));
                Assert.True(EngineLoop.RunUntil(() => !LMapStatus.InGateChange, 600));
                run.Do("wait 90");
                DoorObj door = Obj("EV_Door1").GetComponent<DoorObj>();
                Assert.Equal(1, door.CurrentStep);
                Assert.Equal(gold, role.Gold);
                // The destroyed totem stays absent after the reload; a missing Unity object tests
                // false.
                Assert.False(Obj("EV_Totem"));
                // The switch keeps step 1 as well as the door, so both saved states are applied
                // when the gate loads again.
                Assert.Equal(1, Obj("EV_Switch1").GetComponent<SwitchObjCtr>().CurrentStep);
            }
        }
    }
}
