/*
 * Tests that drive the running game, or its data and logic layers, and check combat results. Field
 * tests call ResetPools, then enter a gate through GateRun. They wait on EngineLoop.RunUntil
 * within a step limit, feed keys and waits through run.Do, and then check role statuses, scene
 * objects, the text that HostRun records and the exceptions that EngineLoop collects. The damage
 * and drop tests build a HostRun on "GateLoading" with server: false and call LFight and
 * LPlayerStatus directly. The static pools survive between runs, so the field tests reset them
 * before entering.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Skills, hits and damage, death and drops, AI, missiles, status effects, bosses.</summary>
    public class CombatTests
    {
        /// <summary>Enters Combat_Field (its NPCBorn spawns Monster_Dummy 6 units in front of the player) until the monster is there.</summary>
        internal static HostRun EnterField(out GameObject monster)
        {
            // Resetting must come before entering, or the new field would draw skill areas and
            // missiles from templates destroyed with the last run.
            ResetPools();
            HostRun run = GateRun.Enter("Combat_Field");
            GameObject found = null;
            // The assignment inside the lambda keeps the first NPC-tagged object that carries an
            // AIContorller, so tagged objects without AI are skipped; the wait gives up after 120
            // steps and fails the assertion.
            Assert.True(EngineLoop.RunUntil(() => (found = GameObject.FindGameObjectsWithTag("NPC").FirstOrDefault(n => n.GetComponent<AIContorller>() != null)) != null, 120));
            monster = found;
            return run;
        }

        /// <summary>The game's pools are static: their templates die with each run's objects, so they are emptied.</summary>
        internal static void ResetPools()
        {
            PropsTests.ResetUIPool();
            // Both visibilities are included so that the lookups find the fields whatever their
            // access; GetField returns null for a wrong name and SetValue then throws.
            BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
            // Clearing the loaded flag lets the fresh pool below be filled again by the next run.
            SkillAreaPoolManager.IsLoadComplated = false;
            typeof(SkillAreaPoolManager).GetField("SkillAreaPool", flags).SetValue(null, new ObjectPoolManager());
            typeof(MissilesPoolManager).GetField("pool", flags).SetValue(null, new ObjectPoolManager());
            // With the registry emptied, the stun test can expect exactly one strip, the one for
            // its own monster.
            Control_MonstersBufferStrip.BufferStripManage.Clear();
        }

        static IMRole Status(GameObject character)
        {
            // Throws if the object has no CharInstanceModel; every caller passes a character built
            // with one.
            return character.GetComponent<CharInstanceModel>().RoleStatus;
        }

        /// <summary>Exceptions thrown by the game's scripts during the run.</summary>
        internal static List<System.Exception> Faults()
        {
            // ToList takes a copy, so later frames adding faults do not change what a caller is
            // checking.
            return EngineLoop.Exceptions.ToList();
        }

        [Fact]
        public void OnceBornTheMonsterStandsInThePlayersWay()
        {
            // Disposing the run at the end of the block tears down its scene before the next test.
            using (HostRun run = EnterField(out GameObject monster))
            {
                // They pass through each other during its birth; its end restores the collision.
                Assert.True(EngineLoop.RunUntil(() => !monster.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Born"), 300));
                // Holding D for 120 steps walks the player toward the monster 6 units ahead; the
                // check below fails if the collision let the player through.
                run.Do("key D 120");
                Assert.True(GateRun.Player.transform.position.x < monster.transform.position.x, "the player passed through the monster");
            }
        }

        [Fact]
        public void AttacksKillAMonsterThatAttacksBackAndItDropsAProp()
        {
            using (HostRun run = EnterField(out GameObject monster))
            {
                // Experience and the kill total are taken before the fight so that the checks
                // below compare differences, not absolute values.
                IMRole player = Status(GateRun.Player), enemy = Status(monster);
                int experience = player.Experience, killed = AchievementManager.Instance.AchievementData.KilledTotalNum;
                // A skill takes a second; a key pressed before its end is dropped, as the last step of a combo.
                for (int i = 0; i < 10 && !enemy.IsDead; i++)
                    run.Do("key J 2", "wait 70");
                // The attack loop stops at ten rounds, so a monster that never dies fails here and
                // reports its remaining HP instead of hanging.
                Assert.True(enemy.IsDead, "monster alive with HP " + enemy.CurHP);
                // The pattern needs one or two digits before "/100", so "100/100" does not match:
                // it passes only if the player's HP was shown below 100 at some point, which means
                // the monster hit back.
                Assert.Matches("BattleHeader/TextBoold: [0-9]{1,2}/100", run.Output);
                // Single also proves the death dropped exactly one prop.
                Assert.Equal(4007, Object.FindObjectsOfType<PropsTrigger>().Single().PropsID);
                // Its experience (300) raises the player to level 2, and the death goes on: counted, the body pooled.
                Assert.Equal(experience + LObjectIndex.GetRoleByRoleName("Monster_Dummy").DeadExperience, player.Experience);
                Assert.Equal(2, player.Level);
                Assert.Equal(killed + 1, AchievementManager.Instance.AchievementData.KilledTotalNum);
                // The pooled body is deactivated rather than destroyed, so the test waits on
                // activeInHierarchy.
                Assert.True(EngineLoop.RunUntil(() => !monster.activeInHierarchy, 120), "the dead monster stayed");
                Assert.Empty(Faults());
            }
        }

        [Fact]
        public void ADartFliesToTheMonsterHitsAndStunsItThenTheStunWearsOff()
        {
            using (HostRun run = EnterField(out GameObject monster))
            {
                IMRole enemy = Status(monster);
                CharInstanceModel model = monster.GetComponent<CharInstanceModel>();
                // K fires the dart skill.
                run.Do("key K 2");
                Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<GameObjectBase>().Any(), 30), "no dart");
                // Single fails if the skill spawned more than one missile.
                GameObjectBase dart = Object.FindObjectsOfType<GameObjectBase>().Single();
                Assert.Equal("Lachesis_Dart", dart.GetMissleInfo().ObjectName);
                float start = dart.transform.position.x, reached = start;
                Assert.True(EngineLoop.RunUntil(() =>
                {
                    // A destroyed Unity object tests false, so the last position is kept once the
                    // dart is gone.
                    if (dart)
                        reached = dart.transform.position.x;
                    // The wait ends on the first damage, when current HP drops below the life
                    // limit.
                    return enemy.CurHP < enemy.FightAttribute.LifeLimit;
                }, 60), "the dart missed");
                // Requiring more than one unit of travel rules out a hit at the spawn point.
                Assert.True(reached > start + 1f, "the dart did not fly");
                Assert.True(model.IsHaveCurrentStatus(StatusFuncType.Paralysis));
                run.Do("wait 2");
                // Two steps after the hit the dart must be gone from the scene.
                Assert.Empty(Object.FindObjectsOfType<GameObjectBase>());
                Animator animator = monster.GetComponent<Animator>();
                // An animator paralysed by the stun keeps the same normalized time over the next
                // 10 steps; any change fails the equality below.
                float frozen = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                run.Do("wait 10");
                Assert.Equal(frozen, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                // Single relies on ResetPools having emptied the registry before this run.
                Transform icons = Control_MonstersBufferStrip.BufferStripManage.Single().transform;
                Assert.NotNull(icons.Find("3001"));
                // The stun must end by itself within 70 steps.
                Assert.True(EngineLoop.RunUntil(() => !model.IsHaveCurrentStatus(StatusFuncType.Paralysis), 70), "the stun lasted");
                run.Do("wait 2");
                // Once the stun is gone the animation time moves again, and the icon child
                // disappears from the strip.
                Assert.NotEqual(frozen, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                Assert.Null(icons.Find("3001"));
                Assert.Empty(Faults());
            }
        }

        /// <summary>A bare fighter: a named object with the role Monster_Dummy's status (no skills, no statuses).</summary>
        static GameObject Fighter(string name)
        {
            GameObject go = new GameObject(name);
            // Only name, RoleID and level are set; every fight attribute starts at its default
            // until the test sets it.
            go.AddComponent<CharInstanceModel>().RoleStatus = new IMRole { Name = name, RoleID = 2001, Level = 1 };
            return go;
        }

        static int Hit(GameObject attacker, GameObject defender, out bool critical)
        {
            // Each test hit uses the same fixed arguments with a Blade attack, so the result
            // changes only through the two roles' attributes.
            return LFight.Damage(attacker, defender, Status(attacker), Status(defender), 0, 1f, AttackType.Blade, out critical);
        }

        [Fact]
        public void DamageIsAttackLessDefenceRaisedByCriticalAndTypeAndAtLeastOne()
        {
            using (HostRun run = new HostRun("GateLoading", server: false))
            {
                // The spread is set to "0" so every hit is deterministic; the finally block
                // restores it even when an assertion throws, because the config list is shared
                // with later tests.
                EConfig spread = LBase.ListAll<EConfig>().First(c => c.Name == "Damage_RandomRange");
                string keep = spread.Value;
                spread.Value = "0";
                try
                {
                    GameObject attacker = Fighter("CombatAttacker"), defender = Fighter("CombatDefender");
                    IMRoleAttribute a = Status(attacker).FightAttribute, d = Status(defender).FightAttribute;
                    a.Attack = 100;
                    d.Defend = 100;
                    d.ArmorType = ArmorType.Body;
                    bool critical;
                    // Defence 100 against the coefficient 100 takes half.
                    Assert.Equal(50, Hit(attacker, defender, out critical));
                    // Worked case: attack 100, defence 100 gives 100 × 0.5 = 50, with no critical
                    // strike.
                    Assert.False(critical);
                    // A sure critical strike of 0.5 adds half.
                    a.CriticalStrikeOdds = 1;
                    a.Critical = 0.5;
                    // With odds 1 the critical always happens: 50 × (1 + 0.5) = 75.
                    Assert.Equal(75, Hit(attacker, defender, out critical));
                    Assert.True(critical);
                    // The critical settings are cleared so the remaining cases are not critical.
                    a.CriticalStrikeOdds = 0;
                    a.Critical = 0;
                    // Blade against armour counts half (EAttackTypeBonus), a sword bonus of 0.2 adds a fifth.
                    d.ArmorType = ArmorType.Armor;
                    // Blade against Armor halves the 50 to 25.
                    Assert.Equal(25, Hit(attacker, defender, out critical));
                    a.SwordDamageAdd = 0.2;
                    // The 0.2 sword bonus gives 25 × 1.2 = 30.
                    Assert.Equal(30, Hit(attacker, defender, out critical));
                    // No attack still hurts by 1.
                    a.Attack = 0;
                    // With attack 0 the formula gives nothing, and the floor of 1 applies.
                    Assert.Equal(1, Hit(attacker, defender, out critical));
                }
                finally
                {
                    spread.Value = keep;
                }
            }
        }

        [Fact]
        public void DropModelsGiveTheirMustDropPropsAndNothingForAnUnknownModel()
        {
            using (HostRun run = new HostRun("GateLoading", server: false))
            {
                Dictionary<int, int> drops = LPlayerStatus.OneModelDropProps("Monster_Dummy_Drop");
                // Collection equality compares contents: one prop 4007 with a count of 1, the same
                // prop the field monster drops.
                Assert.Equal(new Dictionary<int, int> { { 4007, 1 } }, drops);
                // Assert.Empty would throw on null, so an unknown model must yield an empty
                // collection, not null.
                Assert.Empty(LPlayerStatus.OneModelDropProps("no_such_model"));
            }
        }

        [Fact]
        public void ABossFightStartsWithTheBossAndItsDeathGivesTheLicence()
        {
            // Boss_Field is entered directly, not through EnterField, so the pools are reset here.
            ResetPools();
            using (HostRun run = GateRun.Enter("Boss_Field"))
            {
                GameObject boss = GameObject.Find("BF_Boss");
                IMRole enemy = Status(boss), player = Status(GateRun.Player);
                Control_BossHP bar = AppUI.GetPage<Page_BattleUI>().BossHP;
                Assert.True(EngineLoop.RunUntil(() => StatusManager.Instance.GStatus.InBoosBattle, 120), "no boss battle");
                // The boss health bar must be bound to this boss's controller.
                Assert.Equal(boss, bar.BossCtr.gameObject);
                // Only its shell can be hit, and a hit there counts twice.
                CharPartCtr shell = boss.GetComponentInChildren<CharPartCtr>();
                Assert.Equal("Boss_Dummy_Shell", shell.CharPartEntity.Name);
                Assert.False(boss.GetComponent<CharCtr>().roleEntity.MainBodyCanBeHit);
                // The first loop only runs until the boss has lost any HP, so lost measures the
                // first hit that lands, on the shell.
                for (int i = 0; i < 10 && enemy.CurHP == enemy.FightAttribute.LifeLimit; i++)
                    run.Do("key J 2", "wait 70");
                int lost = enemy.FightAttribute.LifeLimit - enemy.CurHP;
                // The threshold stands for the doubled shell hit.
                Assert.True(lost >= 30, "a shell hit took " + lost);
                for (int i = 0; i < 10 && !enemy.IsDead; i++)
                    run.Do("key J 2", "wait 70");
                Assert.True(enemy.IsDead);
                // Death ends the boss battle flag and unbinds the bar.
                Assert.False(StatusManager.Instance.GStatus.InBoosBattle);
                Assert.Null(bar.BossCtr);
                Assert.Contains(player.LicenseList, l => l.LicenseID == 3001);
                // The end panel's time must begin with 0 minutes, so the fight took under a minute
                // of game time.
                Assert.True(run.RunUntilShown("BossBattleEnd/TimeInfo: Time:0:", 180));
                // The panel keeps the game paused until a key shows the licence; play then goes on.
                Assert.True(LGame.IsPaused);
                // Return is pressed up to ten times; the game stays paused until the panel is
                // dismissed.
                for (int i = 0; i < 10 && LGame.IsPaused; i++)
                    run.Do("key Return 2", "wait 60");
                Assert.False(LGame.IsPaused);
                float x = GateRun.Player.transform.position.x;
                run.Do("key D 30");
                // Movement after the panel shows that play resumed and input reaches the player
                // again.
                Assert.True(GateRun.Player.transform.position.x > x + 1f, "the player did not move");
                Assert.Empty(Faults());
            }
        }

        [Fact]
        public void WalkingIntoTheLairBringsOutItsMonsters()
        {
            using (HostRun run = EnterField(out GameObject monster))
            {
                // Walking left for 90 steps takes the player into the lair's trigger.
                run.Do("key A 90");
                // The field's monster and the lair's two, which come out near x -8.
                Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<AIContorller>().Length == 3, 120), "no monsters from the lair");
                // Exactly two of the three monsters stand left of x = -6, the lair's pair.
                Assert.Equal(2, Object.FindObjectsOfType<AIContorller>().Count(a => a.transform.position.x < -6));
                Assert.All(Object.FindObjectsOfType<AIContorller>(), a => Assert.Equal("Monster_Dummy", a.GetComponent<CharCtr>().m_RoleName));
                Assert.Empty(Faults());
            }
        }

        [Fact]
        public void ARockFallsFromItsSpawnerAndCrashesOnThePlayer()
        {
            // Pools are reset because Trap_Field is entered directly.
            ResetPools();
            using (HostRun run = GateRun.Enter("Trap_Field"))
            {
                IMRole player = Status(GateRun.Player);
                GameObjectBase rock = null;
                // The first missile found is the rock; the spawner gets up to 240 steps to drop
                // it.
                Assert.True(EngineLoop.RunUntil(() => (rock = Object.FindObjectsOfType<GameObjectBase>().FirstOrDefault()) != null, 240), "no rock");
                Assert.Equal("Falling_Rock", rock.GetMissleInfo().ObjectName);
                float top = rock.transform.position.y, reached = top;
                // It falls until its collision trigger meets the player, then its crash (the end event) hurts.
                Assert.True(EngineLoop.RunUntil(() =>
                {
                    // The rock's destruction ends the wait; until then its lowest height so far is
                    // kept.
                    if (!rock)
                        return true;
                    reached = rock.transform.position.y;
                    return false;
                }, 120), "the rock did not end");
                // Falling more than 3 units shows the rock travelled before it ended.
                Assert.True(reached < top - 3f, "the rock did not fall");
                // The crash damage can arrive a few steps after the rock is gone, so a short wait
                // of 10 is allowed.
                Assert.True(EngineLoop.RunUntil(() => player.CurHP < 100, 10), "the crash missed");
                // The game's shared caster of scene missiles has a CharCtr but no Animator: its LateUpdate fails each frame.
                Assert.DoesNotContain(Faults(), e => !e.ToString().Contains("CharCtr.LateUpdate"));
            }
        }

        [Fact]
        public void WalkingIntoABornTriggerMakesItsSpawnPointBringAMonster()
        {
            ResetPools();
            using (HostRun run = GateRun.Enter("Trap_Field"))
            {
                // After 30 steps with no trigger touched there must be no monster.
                run.Do("wait 30");
                Assert.Empty(Object.FindObjectsOfType<AIContorller>());
                // Walking right for 120 steps reaches the born trigger.
                run.Do("key D 120");
                Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<AIContorller>().Length == 1, 120), "no monster");
                AIContorller monster = Object.FindObjectOfType<AIContorller>();
                Assert.Equal("Monster_Dummy", monster.GetComponent<CharCtr>().m_RoleName);
                // Once born it comes for the player and bites.
                IMRole player = Status(GateRun.Player);
                Assert.True(EngineLoop.RunUntil(() => player.CurHP < 100, 300), "the monster did not act");
                // The monster counts as born once it has hurt the player.
                Assert.True(monster.IsAfterBorn);
                // Only the known CharCtr.LateUpdate failures of the shared missile caster are
                // tolerated.
                Assert.DoesNotContain(Faults(), e => !e.ToString().Contains("CharCtr.LateUpdate"));
            }
        }
    }
}
