/*
 * Boots the game host inside a test, starts a new game, enters Silent_Creek (and optionally warps
 * to another gate), then drives input and checks the player, the gate's objects, zones and
 * hazards. GateRun.Enter must run first in each test: it calls ResetStatics, whose static gate and
 * player state would otherwise carry over from the previous test, and it waits until the player
 * can be controlled. Player reads the current player from LPlayerStatus, so Teleport, Walk and the
 * checks in GateTests work only after a gate has loaded. Tests move the player either with run.Do
 * commands or by holding keys through InputFeed, and they must release held keys themselves.
 */
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Entering a gate from a test: the app root booted, a new game status, EnterGate, the gate loaded.</summary>
    public static class GateRun
    {
        /// <summary>
        /// Starts the host at GateLoading and enters a gate as play does: a new game status as Page_SelectModel makes it,
        /// Silent_Creek entered as the opening does (its neighbours loaded with it), any other gate then by the debug
        /// console's warp; runs until Page_BattleUI shows and the transition's end event ran (the player is controllable).
        /// </summary>
        public static HostRun Enter(string gate = "Silent_Creek", bool server = false)
        {
            // Reset before the host is built, so gate lists, flags and the player left by an
            // earlier test cannot affect this boot.
            ResetStatics();
            HostRun run = new HostRun("GateLoading", server);
            // The title page must be shown before the status is touched; each failure message
            // carries the host output and the engine's exceptions for diagnosis.
            Assert.True(run.RunUntilShown("[show] Page_Main"), "no title page:\n" + run.Output + string.Join("\n", EngineLoop.Exceptions));
            // A second new status, made after boot as the menu makes it (ResetStatics made one
            // before the host existed).
            StatusManager.Instance.CreateNewStatus();
            // Silent_Creek is always entered first, even when another gate is wanted, so every run
            // starts from the opening's state.
            LMapStatus.EnterGate("Silent_Creek");
            Loaded(run);
            if (gate != "Silent_Creek")
            {
                // Only output written after this point counts, so an earlier "[scene]" line for
                // the target gate (for example, one printed while Silent_Creek's neighbours
                // loaded) cannot end the wait.
                int mark = run.Output.Length;
                // Single throws if no gate, or more than one, has the name; the ID is looked up
                // from the gate table and not hard-coded.
                run.Console("WarpGate " + LBase.ListAll<EGate>().Single(g => g.Name == gate).ID + " 0*0*0 True");
                // Waits at most 600 frames for the warped gate's scene line.
                Assert.True(EngineLoop.RunUntil(() => run.Output.IndexOf("[scene] " + gate, mark) >= 0, 600), "no warp:\n" + run.Output + string.Join("\n", EngineLoop.Exceptions));
                Loaded(run);
            }
            return run;
        }

        static void Loaded(HostRun run)
        {
            // Three waits in order: the battle page (900 frames), then the end of the gate change
            // (300), then the mirror-jump timer (up to 120, which is not asserted, so it only runs
            // frames).
            Assert.True(run.RunUntilShown("[show] Page_BattleUI", 900), "gate not loaded:\n" + run.Output + string.Join("\n", EngineLoop.Exceptions));
            Assert.True(EngineLoop.RunUntil(() => !LMapStatus.InGateChange, 300), "transition did not end:\n" + run.Output + string.Join("\n", EngineLoop.Exceptions));
            // A new character ignores direction keys for its first 1.5 s (CharCtr.m_MirrorJumpLastTime).
            EngineLoop.RunUntil(() => Player.GetComponent<CharCtr>().m_MirrorJumpLastTime <= 0, 120);
        }

        /// <summary>The game's static state that outlives a gate (the engine's reset does not clear it).</summary>
        public static void ResetStatics()
        {
            InputFeed.ReleaseAll();
            StatusManager.Instance.CreateNewStatus();
            LMapStatus.IsGameFirstOpened = true;
            LMapStatus.InGateChange = false;
            LMapStatus.CurrentGateName = null;
            LMapStatus.StatusID = null;
            LMapStatus.CreatedObjList.Clear();
            LMapStatus.LoadedGateList.Clear();
            LMapStatus.LoadingAndLoadedGateList.Clear();
            // The flag is private static, so it is set by reflection; if the field is renamed,
            // GetField returns null and SetValue throws.
            typeof(LMapStatus).GetField("IsCreatedGateSharedObjects", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            // The player references are cleared so the next boot cannot return a player object
            // from an earlier run.
            LPlayerStatus.player = null;
            LPlayerStatus.playerCtr = null;
        }

        /// <summary>Puts the player at a point (feet) and runs 60 frames (the camera follows, objects near it turn on).</summary>
        public static void Teleport(HostRun run, float x, float y = 0.05f)
        {
            Player.transform.position = new Vector3(x, y, 0);
            // Zeroing velocity stops any fall or run from before the jump from carrying the player
            // away from the new spot.
            Player.GetComponent<Rigidbody>().velocity = Vector3.zero;
            run.Do("wait 60");
        }

        /// <summary>Holds a direction key until the condition holds, at most frames frames; fails with the player's place if it never does.</summary>
        public static void Walk(KeyCode key, System.Func<bool> until, int frames)
        {
            InputFeed.Press(key);
            bool there = EngineLoop.RunUntil(until, frames);
            // The key is released before the assert, so a failed walk does not leave it held for
            // later steps.
            InputFeed.Release(key);
            Assert.True(there, "at " + Player.transform.position);
        }

        /// <summary>The current player object.</summary>
        public static GameObject Player
        {
            get { return LPlayerStatus.GetCurrentPlayer(); }
        }
    }

    /// <summary>Gate load, the player's movement, weather/music/camera zones and hazards.</summary>
    public class GateTests
    {
        static float HighestWhile(HostRun run, int frames)
        {
            // Starts at MinValue so the first sample always wins; with frames = 0 it returns
            // MinValue.
            float top = float.MinValue;
            for (int i = 0; i < frames; i++)
            {
                run.Do("wait 1");
                // Sampled once per frame, so a peak between frames is not seen; the tolerances in
                // the callers allow for this.
                top = Mathf.Max(top, GateRun.Player.transform.position.y);
            }
            return top;
        }

        static bool IsIn(string state)
        {
            // Checks the state name on animator layer 0 only.
            return GateRun.Player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
        }

        [Fact]
        public void EnteringAGateSpawnsThePlayerAndShowsTheBattleUI()
        {
            using (HostRun run = GateRun.Enter())
            {
                Assert.Contains("[scene] Silent_Creek", run.Output);
                // These lines are the host's prints of Text changes; "TextBoold" must match the
                // object name exactly, and full health reads 100/100.
                Assert.Contains("Page_BattleUI/BattleHeader/TextBoold: 100/100", run.Output);
                Assert.Contains("Page_BattleUI/TextMagic: 100", run.Output);
                GameObject player = GateRun.Player;
                Assert.Equal("Player", player.tag);
                Assert.NotNull(player.GetComponent<PlayerController>());
                // Precision 1 rounds both values to one decimal, so the spawn must be within about
                // 0.05 of the origin.
                Assert.Equal(0f, player.transform.position.x, 1);
                Assert.Equal(0f, player.transform.position.y, 1);
                IMRole status = player.GetComponent<CharInstanceModel>().RoleStatus;
                Assert.Same(LPlayerStatus.GetCurrentPlayerStatus(), status);
                Assert.Contains(status.EquipmentList, e => e.PropsID == 118);
                GateController gate = LMapStatus.GetCurrentGateController();
                Assert.Equal("Silent_Creek", gate.MyGate.Name);
                Assert.NotNull(gate.allObjList["SC_Door1"].GetComponent<DoorObj>());
                Assert.NotNull(gate.allObjList["SC_Door1"].GetComponent<SavePointCtr>());
                Assert.Equal(10, gate.allObjList["SC_BreakBox"].GetComponent<BreakItemCtr>().HP);
                Assert.Contains(gate.NPCBornList, b => b.name == "SC_MonsterBorn1");
                Assert.Equal(0f, LWeather.GetGateCamera().transform.position.x, 0);
                Assert.NotNull(GameObject.Find("SharedBattleCtr"));
                // A dummy monster is made here to check that spawned characters get their stats
                // (30 max life).
                GameObject monster = LMapStatus.CreateChar(gate, "Monster_Dummy");
                Assert.Equal(30, monster.GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.LifeLimit);
                Assert.Empty(EngineLoop.Exceptions);
            }
        }

        [Fact]
        public void GateObjectsAreActiveOnlyNearTheCamera()
        {
            using (HostRun run = GateRun.Enter())
            {
                GateController gate = LMapStatus.GetCurrentGateController();
                Assert.True(gate.allObjList["SC_PlayerBorn"].activeSelf);
                // The rest point starts off because it is far from the camera at x = 0.
                Assert.False(gate.allObjList["SC_RestPoint"].activeSelf);
                GateRun.Teleport(run, 160);
                // Together with Teleport's own wait, this makes 120 frames for the camera to
                // follow and for activation to update.
                run.Do("wait 60");
                Assert.True(gate.allObjList["SC_RestPoint"].activeSelf);
                Assert.False(gate.allObjList["SC_PlayerBorn"].activeSelf);
                Assert.Equal(160f, LWeather.GetGateCamera().transform.position.x, 0);
            }
        }

        [Fact]
        public void PlayerRunsJumpsAndLands()
        {
            using (HostRun run = GateRun.Enter())
            {
                GameObject player = GateRun.Player;
                run.Do("key D 30");
                // 30 frames of D move about 3 units, which places the run speed near 0.1 per
                // frame.
                Assert.InRange(player.transform.position.x, 2.5f, 3.5f);
                Assert.True(player.GetComponent<CharCtr>().GetCharStateParams().IsCharForword);
                run.Do("key A 5");
                Assert.False(player.GetComponent<CharCtr>().GetCharStateParams().IsCharForword);
                // The 10 frames let the turn settle, and the 3 frames after the jump key let the
                // animator enter Jump1.
                run.Do("wait 10", "key Space 1", "wait 3");
                Assert.True(IsIn("Jump1"));
                // The jump state holds for its first frames (CharStatesParams.UpdateJumping).
                Assert.True(player.GetComponent<CharCtr>().GetCharStateParams().m_InJumpping);
                float top = HighestWhile(run, 60);
                Assert.InRange(top, 1.5f, 3f);
                // After 60 frames the player is back on the ground at y = 0.
                Assert.Equal(0f, player.transform.position.y, 1);
                Assert.True(player.GetComponentInChildren<LandingTriggerCtr>().m_State);
                Assert.True(IsIn("Landing1") || IsIn("StandBy"));
                run.Do("key Space 1", "wait 12", "key Space 1");
                // Without CanTwiceJump, a second press 12 frames after the first gives the same
                // peak as one jump (±0.1).
                Assert.InRange(HighestWhile(run, 90), top - 0.1f, top + 0.1f);
                LPlayerStatus.GetCurrentPlayerStatus().CanTwiceJump = true;
                run.Do("key Space 1", "wait 12", "key Space 1");
                // With CanTwiceJump set, the same two presses must reach more than 1 unit above a
                // single jump's peak.
                Assert.True(HighestWhile(run, 90) > top + 1f);
                Assert.Equal(0f, player.transform.position.y, 1);
            }
        }

        [Fact]
        public void AWallStopsTheRunAndAMovingPlatformIsNoWall()
        {
            using (HostRun run = GateRun.Enter())
            {
                GameObject player = GateRun.Player;
                GateRun.Teleport(run, 175);
                InputFeed.Press(KeyCode.D);
                run.Do("wait 100");
                // D is held throughout, yet x stays near 179.5, so the wall stops the run and sets
                // m_IsTouchWall.
                Assert.InRange(player.transform.position.x, 179.4f, 179.6f);
                Assert.True(player.GetComponent<CharCtr>().GetCharStateParams().m_IsTouchWall);
                InputFeed.Release(KeyCode.D);
                GateRun.Teleport(run, 127);
                InputFeed.Press(KeyCode.D);
                run.Do("wait 60");
                // Near x = 127 the player travels about 2 units and m_IsTouchWall stays false, so
                // the moving platform is not counted as a wall.
                Assert.InRange(player.transform.position.x, 129f, 129.6f);
                Assert.False(player.GetComponent<CharCtr>().GetCharStateParams().m_IsTouchWall);
                InputFeed.Release(KeyCode.D);
            }
        }

        [Fact]
        public void PlayerJumpsOntoAPlatformDropsThroughItAndClimbsALadderToItsTop()
        {
            using (HostRun run = GateRun.Enter())
            {
                GameObject player = GateRun.Player;
                GateRun.Teleport(run, 20);
                run.Do("key Space 12");
                Assert.InRange(HighestWhile(run, 60), 3f, 4.5f);
                // The platform's top is at y = 3, checked to two decimals.
                Assert.Equal(3f, player.transform.position.y, 2);
                InputFeed.Press(KeyCode.S);
                // Holding S while pressing jump drops the player through the platform to the
                // ground instead of jumping.
                run.Do("key Space 1", "wait 60");
                InputFeed.Release(KeyCode.S);
                Assert.Equal(0f, player.transform.position.y, 1);

                // Walking right into the ladder grabs it; holding W climbs it and off its top onto the ledge.
                run.Do("key D 120");
                Assert.True(IsIn("Climbing"));
                // The ladder stands at x = 29, so grabbing it snaps the player onto that x.
                Assert.Equal(29f, player.transform.position.x, 1);
                InputFeed.Press(KeyCode.W);
                run.Do("wait 60");
                Assert.InRange(player.transform.position.y, 3f, 5f);
                run.Do("wait 120");
                InputFeed.Release(KeyCode.W);
                Assert.True(IsIn("StandBy"));
                // After 180 frames holding W the player stands on the ledge at y = 8, just right
                // of the ladder.
                Assert.Equal(8f, player.transform.position.y, 1);
                Assert.InRange(player.transform.position.x, 30.5f, 35.5f);
            }
        }

        [Fact]
        public void WeatherMusicAndCameraZonesChangeTheScene()
        {
            using (HostRun run = GateRun.Enter())
            {
                AudioSource music = LWeather.GetSoundListener().GetComponent<AudioSource>();
                Assert.Equal("SilentCreek", music.clip.name);
                GateRun.Teleport(run, 100);
                IMStageWeather weather = LWeather.GetWeatherState();
                Assert.Same(StatusManager.Instance.GStatus.WeatherStatus, weather);
                Assert.Equal(0.3, weather.AmbientLightIntensity, 2);
                Assert.Equal(FogMode.Linear, weather.FogMode);
                Assert.Equal(CameraClearFlags.SolidColor, weather.CameraClearFlags);

                GateRun.Teleport(run, 104);
                run.Do("wait 60");
                Assert.Equal("SC_Cave", music.clip.name);
                GateRun.Teleport(run, 80);
                run.Do("wait 60");
                Assert.Equal("SilentCreek", music.clip.name);

                GateRun.Teleport(run, 108);
                Assert.Equal("1*2*0", weather.CameraOffset);
                GateRun.Teleport(run, 60);
                run.Do("wait 60");
                Assert.InRange(LWeather.GetGateCamera().transform.position.x, 59f, 63f);
            }
        }

        [Fact]
        public void HazardsActOnThePlayer()
        {
            using (HostRun run = GateRun.Enter())
            {
                GameObject player = GateRun.Player;
                IMRole status = LPlayerStatus.GetCurrentPlayerStatus();
                GateRun.Teleport(run, 112);
                run.Do("wait 240");
                // 240 frames at x = 112 take the health from 100 to 70.
                Assert.Equal(70, status.CurHP);

                // Placed at y = 3 at x = 118 to land inside the water volume.
                GateRun.Teleport(run, 118, 3);
                Assert.True(player.GetComponent<CharCtr>().InWater);
                GateRun.Teleport(run, 110);
                Assert.False(player.GetComponent<CharCtr>().InWater);

                GateRun.Teleport(run, 124);
                run.Do("key D 5", "key A 5");
                // At x = 124, pressing A after D does not turn her, while at x = 110 it does; the
                // zone at 124 blocks turning.
                Assert.True(player.GetComponent<CharCtr>().GetCharStateParams().IsCharForword);
                GateRun.Teleport(run, 110);
                run.Do("key A 5");
                Assert.False(player.GetComponent<CharCtr>().GetCharStateParams().IsCharForword);

                GameObject box = LMapStatus.GetCurrentGateController().allObjList["SC_MoveBox"];
                GateRun.Teleport(run, 134);
                Assert.Equal(0.5f, box.transform.position.y, 1);
                // The box's saved status tracks its height, which matches the transform's 0.5.
                Assert.Equal(0.5, LMapStatus.FindObjectStatus<IMStageMoveBox>("SC_MoveBox").PositionY, 1);
                // Walked into and held with the interaction key, it is pushed the way she faces and pulled the other way.
                run.Do("key D 40");
                InputFeed.Press(KeyCode.R);
                InputFeed.Press(KeyCode.D);
                run.Do("wait 60");
                float pushed = box.transform.position.x;
                // Holding R with D for 60 frames must carry the box past 136.5.
                Assert.True(pushed > 136.5f, "not pushed: " + pushed);
                Assert.True(player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PushBox"));
                InputFeed.Release(KeyCode.D);
                InputFeed.Press(KeyCode.A);
                run.Do("wait 40");
                Assert.True(box.transform.position.x < pushed - 0.3f, "not pulled");
                // While pulling, the box stays 1 unit to the right of the player.
                Assert.Equal(1f, box.transform.position.x - player.transform.position.x, 1);
                InputFeed.ReleaseAll();

                GameObject arena = LMapStatus.GetCurrentGateController().allObjList["SC_Arena"];
                GateRun.Teleport(run, 150);
                // The arena's left wall is solid (not a trigger) while the foe is alive.
                Assert.False(arena.transform.Find("Left").GetComponent<BoxCollider>().isTrigger);
                InputFeed.Press(KeyCode.D);
                run.Do("wait 150");
                InputFeed.Release(KeyCode.D);
                // D is held for 150 frames from x = 150, yet the player stops near 157.3, so the
                // arena blocks the way out.
                Assert.InRange(player.transform.position.x, 157f, 157.6f);
                Object.Destroy(arena.transform.Find("Foe").gameObject);
                run.Do("wait 5");
                // Once the foe is destroyed the arena object is destroyed too; the engine-style ==
                // null is true for destroyed objects.
                Assert.True(arena == null);
            }
        }
    }
}
