/*
 * Tests of combat skills and statuses, each driven through a HostRun. Every test enters the field
 * with one monster via CombatTests.EnterField. It then drives the player with key and wait
 * commands or console commands, and steps the engine with EngineLoop.RunUntil until a condition
 * holds within the limit given as its second argument. Cast ties the steps together: it waits for
 * the player's StandBy state, presses the skill's keys from Keys, and checks that the skill's clip
 * is playing. Every test ends by asserting that CombatTests.Faults() is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Gravity fields, launchers, hooks, copies, the robot ball, passive and level statuses, frozen and sleep, the gravity core and the life equality.</summary>
    public class Combat2Tests
    {
        /// <summary>
        /// Reads the IMRole kept on the character's CharInstanceModel, the source of the CurHP,
        /// LifeLimit, Level and IsDead values the tests check.
        /// </summary>
        static IMRole Status(GameObject character)
        {
            return character.GetComponent<CharInstanceModel>().RoleStatus;
        }

        /// <summary>The player's keys for her skills (RoleSkillCastInit): the dart, and down or up, then an attack key.</summary>
        static readonly Dictionary<int, string[]> Keys = new Dictionary<int, string[]>
        {
            { 3002, new[] { "key K" } },
            { 3501, new[] { "key S", "key J" } },
            { 3503, new[] { "key S", "key K" } },
            { 3504, new[] { "key S", "key W", "key K" } },
            { 3505, new[] { "key W", "key K" } },
            { 3506, new[] { "key W", "key S", "key K" } },
        };

        /// <summary>Casts a skill of the player by its keys once her last move has ended.</summary>
        internal static void Cast(HostRun run, int skillID)
        {
            // The keys are pressed only once the player's animator reports StandBy; a move still
            // running at the limit of 120 fails the test.
            Assert.True(EngineLoop.RunUntil(() => GateRun.Player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("StandBy"), 120), "still in a move");
            // Presses the skill's keys in order; a skill ID with no entry in Keys throws
            // KeyNotFoundException.
            run.Do(Keys[skillID]);
            // The cast is proven by the playing clip, CS_Lachesis_ plus the ID, e.g.
            // CS_Lachesis_3501 for skill 3501.
            Assert.True(EngineLoop.RunUntil(() => GateRun.Player.GetComponent<CharCtr>().GetCurrentPlayingAnimationClip() == "CS_Lachesis_" + skillID, 5), "skill " + skillID + " not cast");
        }

        [Fact]
        public void AGravityFieldPullsTheMonsterAndItsCoreBlastsWhenADartOrASkillAreaEntersIt()
        {
            using (HostRun run = CombatTests.EnterField(out GameObject monster))
            {
                CharStatesParams state = monster.GetComponent<CharCtr>().GetCharStateParams();
                // The pulled monster stops against her, so she turns away from it to throw through the core alone.
                run.Do("key A 32", "wait 30");
                // 3501 is cast with S then J.
                Cast(run, 3501);
                GravityCtr field = null;
                // The assignment inside the condition keeps the field found on the successful
                // check for the asserts below.
                Assert.True(EngineLoop.RunUntil(() => (field = Object.FindObjectOfType<GravityCtr>()) != null, 30), "no field");
                // It lies at the caster; its pull is a forced move at its speed 8.
                Assert.Equal(GateRun.Player.transform.position.x, field.transform.position.x, 1);
                // Either axis counts as the pull, and both values are compared exactly to -8.
                Assert.True(EngineLoop.RunUntil(() => state.MoveState.MoveXA == -8f || state.MoveState.MoveYA == -8f, 60), "the monster was not pulled");
                // The core is the field's damageArea; its list gains one entry per blast, so the
                // count tells how many things entered it.
                GravityDamageCtr core = field.damageArea.GetComponent<GravityDamageCtr>();
                // 3002, the dart, needs only K.
                Cast(run, 3002);
                Assert.True(EngineLoop.RunUntil(() => core.list.Count == 1, 40), "the dart set off no blast");
                Assert.StartsWith("JN_Gravity_Blast", core.list[0].name);
                // 3504 is cast with S, W, K, and its skill area is what sets off the second blast.
                Cast(run, 3504);
                Assert.True(EngineLoop.RunUntil(() => core.list.Count == 2, 40), "the wave set off no blast");
                // The field ends with its effect (6 s), taking the core with it.
                Assert.True(EngineLoop.RunUntil(() => !field && !core, 300), "the field stayed");
                Assert.Empty(CombatTests.Faults());
            }
        }

        [Fact]
        public void ALauncherOnAPostFiresDartsAtTheMonsterUntilItsTimeRunsOut()
        {
            using (HostRun run = CombatTests.EnterField(out GameObject monster))
            {
                IMRole enemy = Status(monster);
                // The launcher is not an object of its own but a component added to the post named
                // C2_Turret.
                GameObject post = GameObject.Find("C2_Turret");
                // 3503 is cast with S then K.
                Cast(run, 3503);
                Assert.True(EngineLoop.RunUntil(() => post.GetComponent<BallisticLauncher>() != null, 30), "no launcher");
                // Darts are gathered on every check, so darts already gone still count, and the
                // set counts each only once.
                HashSet<GameObjectBase> darts = new HashSet<GameObjectBase>();
                Assert.True(EngineLoop.RunUntil(() =>
                {
                    darts.UnionWith(Object.FindObjectsOfType<GameObjectBase>());
                    // The loop ends when the launcher component is removed from the post, that is,
                    // when its time ran out.
                    return post.GetComponent<BallisticLauncher>() == null;
                }, 240), "the launcher stayed");
                Assert.True(darts.Count >= 3, darts.Count + " darts");
                Assert.True(enemy.CurHP < enemy.FightAttribute.LifeLimit, "no dart hit");
                // Thirty more steps later no GameObjectBase may be left, so every dart fired has
                // been removed.
                run.Do("wait 30");
                Assert.Empty(Object.FindObjectsOfType<GameObjectBase>());
                Assert.Empty(CombatTests.Faults());
            }
        }

        [Fact]
        public void AHookCatchesTheMonsterHurtsItAndDragsItToThePlayer()
        {
            using (HostRun run = CombatTests.EnterField(out GameObject monster))
            {
                IMRole enemy = Status(monster);
                CharStatesParams state = monster.GetComponent<CharCtr>().GetCharStateParams();
                // 3505 is cast with W then K.
                Cast(run, 3505);
                SlingCtr hook = null;
                Assert.True(EngineLoop.RunUntil(() => (hook = Object.FindObjectOfType<SlingCtr>()) != null, 30), "no hook");
                Assert.True(EngineLoop.RunUntil(() => hook.State == SlingState.Catch, 60), "no catch");
                // The monster's state flags the catch while the hook holds it; the flag must be
                // cleared again once the hook is gone.
                Assert.True(state.m_IsSlingCatch);
                Assert.True(enemy.CurHP < enemy.FightAttribute.LifeLimit, "the hook did not hurt");
                Assert.True(EngineLoop.RunUntil(() => !hook, 60), "the hook stayed");
                Assert.False(state.m_IsSlingCatch);
                // Dragged means ending within 2 units of the player on x.
                Assert.True(Mathf.Abs(monster.transform.position.x - GateRun.Player.transform.position.x) < 2f, "not dragged: " + monster.transform.position.x);
                // The drag must leave the monster's AI running.
                Assert.True(monster.GetComponent<AIContorller>().enabled);
                Assert.Empty(CombatTests.Faults());
            }
        }
            /// <summary>
            /// Returns the character's first status of the given MoldeID that still has time left,
            /// or null, so an expired status counts as absent.
            /// </summary>
            static CharStatusRes StatusOf(GameObject character, int id)
        {
            return character.GetComponent<CharInstanceModel>().m_CharStatusResList.FirstOrDefault(s => s.MoldeID == id && s.m_CurLastTime > 0);
        }

        [Fact]
        public void APassiveSkillGivesItsStatusWhoseLevelUpTriggerStacksABuffPerTwoLevels()
        {
            using (HostRun run = CombatTests.EnterField(out GameObject monster))
            {
                GameObject player = GateRun.Player;
                CharInstanceModel model = player.GetComponent<CharInstanceModel>();
                // The passive skill is given by console command, not by keys.
                run.Console("AddPassiveSkill 3501");
                // The passive's status carries the same ID as the skill, 3501, and records that
                // skill in PassiveSkillID.
                CharStatusRes passive = StatusOf(player, 3501);
                Assert.NotNull(passive);
                Assert.Equal(3501, passive.PassiveSkillID);
                // 3502, the stacked buff, must be absent before any level up.
                Assert.Null(StatusOf(player, 3502));
                // The monster's death gives its 300 experience: level 2.
                for (int i = 0; i < 10 && !Status(monster).IsDead; i++)
                    run.Do("key J 2", "wait 70");
                // With the monster's 300 experience the player must stand at exactly level 2.
                Assert.Equal(2, model.RoleStatus.Level);
                // Level 2 gives exactly one stack: one per two levels, 2 / 2 = 1.
                Assert.Equal(1, StatusOf(player, 3502).m_AddBufferCount);
                // A passive status does not run out.
                run.Do("wait 120");
                // After 120 more steps the passive status still has time left.
                Assert.NotNull(StatusOf(player, 3501));
                Assert.Empty(CombatTests.Faults());
            }
        }

        [Fact]
        public void AFrozenMonsterHoldsStillAndASleepingOneLiesInComaUntilTheStatusEnds()
        {
            using (HostRun run = CombatTests.EnterField(out GameObject monster))
            {
                CharStatesParams state = monster.GetComponent<CharCtr>().GetCharStateParams();
                Animator animator = monster.GetComponent<Animator>();
                // Fully qualified because this class's Status helper hides the Logic Status class
                // name; status 3503 freezes.
                Assets.Scripts.Model.Logic.Status.AddStatusToChar(GateRun.Player, monster, 3503);
                run.Do("wait 2");
                // Two steps are enough for the freeze flag to be set.
                Assert.True(state.bLastFreamFrozen);
                // Its pose (the clip and time it was caught in) and its place are held each frame.
                float pose = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                Vector3 at = monster.transform.position;
                run.Do("wait 20");
                // The animator's normalized time must not move at all while frozen, so the values
                // are compared exactly.
                Assert.Equal(pose, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                Assert.Equal(at.x, monster.transform.position.x, 2);
                Assert.True(EngineLoop.RunUntil(() => !state.bLastFreamFrozen, 60), "still frozen");
                run.Do("wait 2");
                // Once the freeze ends the animation runs on, so its time must differ from the
                // held pose.
                Assert.NotEqual(pose, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);

                // Status 3504 is the sleep.
                Assets.Scripts.Model.Logic.Status.AddStatusToChar(GateRun.Player, monster, 3504);
                // The sleep needs both the flag and the animator's Coma state within 10.
                Assert.True(EngineLoop.RunUntil(() => state.m_bSleepStatus && animator.GetCurrentAnimatorStateInfo(0).IsName("Coma"), 10), "no coma");
                Assert.True(EngineLoop.RunUntil(() => !state.m_bSleepStatus, 90), "still asleep");
                Assert.Empty(CombatTests.Faults());
            }
        }
            [Fact]
        public void ACopyOfThePlayerAppearsBesideHerCastsItsSkillAndVanishes()
        {
            using (HostRun run = CombatTests.EnterField(out GameObject monster))
            {
                GameObject player = GateRun.Player;
                // 3506 is cast with W, S, K.
                Cast(run, 3506);
                ReplisomeObj copy = null;
                Assert.True(EngineLoop.RunUntil(() => (copy = Object.FindObjectOfType<ReplisomeObj>()) != null, 30), "no copy");
                // Two steps let the copy take its place before its position and name are read.
                run.Do("wait 2");
                GameObject body = copy.gameObject;
                // The copy's object name ends in _Goust.
                Assert.EndsWith("_Goust", body.name);
                // It stands 3.5 units in front of her and slashes as she does, hitting the monster.
                Assert.Equal(player.transform.position.x + 3.5f, body.transform.position.x, 1);
                // The copy carries no PlayerController.
                Assert.Null(body.GetComponent<PlayerController>());
                // While it lives the copy is listed in the player's replisome list; the list must
                // be empty again after it vanishes.
                Assert.Contains(body, player.GetComponent<CharInstanceModel>().GetReplisomeList());
                // The copy plays skill 3001's clip, not 3506's.
                Assert.Equal("CS_Lachesis_3001", body.GetComponent<CharCtr>().GetCurrentPlayingAnimationClip());
                IMRole enemy = Status(monster);
                Assert.True(EngineLoop.RunUntil(() => enemy.CurHP < enemy.FightAttribute.LifeLimit, 40), "the copy's slash missed");
                // Either a deactivated or a destroyed copy counts as vanished.
                Assert.True(EngineLoop.RunUntil(() => !body.activeInHierarchy || !copy, 240), "the copy stayed");
                Assert.Empty(player.GetComponent<CharInstanceModel>().GetReplisomeList());
                Assert.Empty(CombatTests.Faults());
            }
        }
            [Fact]
        public void TheRobotBallArrivesBecomesThePlayersBallFollowsHerAndHidesOnEvent()
        {
            using (HostRun run = CombatTests.EnterField(out GameObject monster))
            {
                PlayerController controller = GateRun.Player.GetComponent<PlayerController>();
                // The ball is brought in by console command, then found by its object name.
                run.Console("PlayRobotBallAnimation Robot_Ball");
                GameObject ball = GameObject.Find("Robot_Ball");
                Assert.NotNull(ball);
                // During its arrival the controller does not yet hand out the ball.
                Assert.Null(controller.GetRobotBall());
                // Its arrival (a second) ends, then it is the player's ball.
                Assert.True(EngineLoop.RunUntil(() => controller.GetRobotBall() == ball, 90), "no ball");
                Assert.True(ball.activeSelf);
                float start = ball.transform.position.x;
                // She runs away from the monster, which stands in her way to the right.
                run.Do("key A 90", "wait 60");
                // player holds her x position here, not her GameObject.
                float player = GateRun.Player.transform.position.x;
                // She must end more than 3 units left of the ball's starting x.
                Assert.True(player < start - 3f, "the player did not run");
                // Following means the ball stays within 2 units of her on x while also floating
                // more than 1 unit above her.
                Assert.True(Mathf.Abs(ball.transform.position.x - player) < 2f, "the ball stayed at " + ball.transform.position.x + ", player at " + player);
                Assert.True(ball.transform.position.y > GateRun.Player.transform.position.y + 1f);
                // CloseRobot and ShowRobot take effect at once, with no steps in between.
                run.Console("CloseRobot");
                Assert.False(ball.activeSelf);
                run.Console("ShowRobot");
                Assert.True(ball.activeSelf);
                Assert.Empty(CombatTests.Faults());
            }
        }

        [Fact]
        public void ALifeEqualityLinksTheMonstersSharesTheirHealthAndItsLinesDrawBack()
        {
            using (HostRun run = CombatTests.EnterField(out GameObject monster))
            {
                // Running left for 90 brings the lair's monsters out: three AIContorller in all,
                // the first monster included.
                run.Do("key A 90");
                Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<AIContorller>().Length == 3, 120), "no monsters from the lair");
                // It comes for the player: within its warning distance it fights (beyond it, it stands).
                Assert.True(EngineLoop.RunUntil(() => Mathf.Abs(monster.transform.position.x - GateRun.Player.transform.position.x) < 6f, 120), "the monster did not come");
                // others holds the two monsters other than the caster, in the order
                // FindObjectsOfType gives them.
                IMRole[] others = Object.FindObjectsOfType<AIContorller>().Where(a => a.gameObject != monster).Select(a => Status(a.gameObject)).ToArray();
                IMRole caster = Status(monster);
                int limit = caster.FightAttribute.LifeLimit;
                // The share below takes ChangeCurHP as setting health: caster 1, others[1] half
                // the limit, others[0] left at the full limit, all with the caster's LifeLimit.
                caster.ChangeCurHP(1);
                others[1].ChangeCurHP(limit / 2);
                // At a tenth of its health or less, its fight step casts the link.
                LifeConnectionCtr link = null;
                Assert.True(EngineLoop.RunUntil(() => (link = monster.GetComponent<LifeConnectionCtr>()) != null, 120), "no link");
                // Two lines, one to each other monster.
                Assert.Equal(2, Object.FindObjectsOfType<LighteningScript>().Length);
                // When the lines reach the others (0.5 s), the caster gains their health over three and they are set to it.
                int share = (limit + limit / 2) / 3;
                Assert.True(EngineLoop.RunUntil(() => others[0].CurHP == share, 40), "health not shared");
                Assert.Equal(share, others[1].CurHP);
                Assert.Equal(1 + share, caster.CurHP);
                // The lines draw back over 3 s, then the link ends.
                Assert.True(EngineLoop.RunUntil(() => !link, 200), "the link stayed");
                // No lines are left once the link has ended.
                Assert.Empty(Object.FindObjectsOfType<LighteningScript>());
                Assert.Empty(CombatTests.Faults());
            }
        }
    }
}
