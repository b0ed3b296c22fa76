/*
 * Drives a booted game host through scripted key presses and frame waits, then checks the UI lines
 * it prints and the player record the game keeps. It covers the in-game menu, achievements,
 * strengthening, drops and potions, levelling and chip upgrades. Each test starts its own HostRun
 * through Boot, GateRun.Enter or Props2Tests.Enter, and disposes it at the end of its using block.
 * ResetUIPool has to run before a HostRun is constructed, because the pool state it clears is
 * static and outlives earlier runs. Boot leaves a story-mode status holding the returned player
 * and fresh achievement data.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon;
using Lemon.Security;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Props, equipment, strengthening, the in-game menu, levelling and achievements: the pages
    /// opened on the booted app root with a new game's status, the rules through the program's objects.
    /// </summary>
    public class PropsTests
    {
        /// <summary>The app root booted to the title, a new game's status holding the player's record.</summary>
        static HostRun Boot(out IMRole player)
        {
            // Cleared before the HostRun is built, so the app root it starts loads its page
            // templates into an empty pool.
            ResetUIPool();
            HostRun run = new HostRun("GateLoading", server: false);
            // With server: false no request server runs. The boot from GateLoading gets 900 frames
            // to print the title page's show line, and the test fails at once if it does not.
            Assert.True(run.RunUntilShown("[show] Page_Main", 900));
            // The model type and role set next belong to this new status.
            StatusManager.Instance.CreateNewStatus();
            StatusManager.Instance.GStatus.GameModel = GameModelType.Story;
            player = new IMRole { RoleID = 540, Name = LPlayerStatus.CurrentPlayer, NickName = "Lachesis", Level = 1 };
            StatusManager.Instance.GStatus.RoleStatusList.Add(player);
            // The loop below reads the player's functional list only after this call. It sets
            // level 1 on entries 1, 3 and 4 and leaves any other entry as it is.
            LUpgradeFunctional.AttachNotInit();
            foreach (IMRoleFunctional f in player.FunctionaList.Where(c => c.EntityID == 1 || c.EntityID == 3 || c.EntityID == 4))
                f.Level = 1;
            player.MaxPow = 10;
            // A new achievement record, so counters such as KilledTotalNum start from zero in each
            // test; the values test expects exactly 1 after one kill.
            SingletonBase<AchievementManager>.Instance.AchievementData = new IMAchievementData();
            return run;
        }

        /// <summary>The UI pool loads once a process (one app root); each test's new app root brings its own templates.</summary>
        internal static void ResetUIPool()
        {
            // Reflection on two non-public static fields by name. If either is renamed, GetField
            // returns null and SetValue throws a NullReferenceException.
            BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
            // With IsLoaded false, the next app root's template load is not skipped.
            typeof(MultiObjectManager).GetField("IsLoaded", flags).SetValue(null, false);
            // A new ObjectPoolManager drops the objects pooled by the earlier run.
            typeof(MultiObjectManager).GetField("UIMultiObjectManager", flags).SetValue(null, new ObjectPoolManager());
        }

        [Fact]
        public void InGameMenuShowsTheRecordAndOpensItsEntries()
        {
            ResetUIPool();
            // The record is changed after entering the gate but before Escape, so the menu reads
            // these values when it opens.
            using (HostRun run = GateRun.Enter())
            {
                IMRole player = LPlayerStatus.GetCurrentPlayerStatus();
                player.Gold = 321;
                // CurTime counts seconds: 3725 is 1 h, 2 min and 5 s, printed unpadded as "1:2:5".
                player.CurTime = 3725;
                // One worn chip of power 3 gives a count of 1 and a total of "3/10", the 10 being
                // the limit shown beside it.
                player.EquipmentList.Add(new IMRoleEquipment { PropsID = 4003, Type = EquipmentType.MChip, Slot = EquipmentSlot.MChip, Pow = 3 });
                // A held silver licence 4002 is listed by name on the licence page, and 4001,
                // which is not held, shows in its TextNameNone line.
                player.LicenseList.Add(new IMRoleLicense { LicenseID = 4002, CupType = LicenseCupType.Silver });
                // Escape in the gate opens the menu.
                run.Do("key Escape", "wait 2");
                Assert.Contains("Page_PlayerInfo/TextDiamon: 321", run.Output);
                Assert.Contains("Page_PlayerInfo/TextTime: 1:2:5", run.Output);
                Assert.Contains("Page_PlayerInfo/MagicChipCount: 1", run.Output);
                Assert.Contains("Page_PlayerInfo/MagicChipTotalPow: 3/10", run.Output);
                // license is the fourth entry: down three times, then enter.
                run.Do("key S", "key S", "key S", "key Return");
                Assert.True(run.RunUntilShown("[show] Page_License", 10));
                Assert.Contains("TextName: license_4002", run.Output);
                Assert.Contains("TextNameNone: license_4001", run.Output);
                // Back on the menu (Escape closed the licence page), the next entry is the skill list.
                run.Do("key Escape", "wait 1", "key W", "key Return");
                Assert.True(run.RunUntilShown("[show] Page_Skill", 10));
                // Escape closes the skill list, then the menu.
                run.Do("key Escape", "wait 1");
                // The first Escape closes only the skill page. The menu page stays active until
                // the second Escape.
                Assert.True(AppUI.GetPage<Page_PlayerInfo>().gameObject.activeSelf);
                run.Do("key Escape", "wait 1");
                Assert.False(AppUI.GetPage<Page_PlayerInfo>().gameObject.activeSelf);
            }
        }

        [Fact]
        public void AchievementsFinishSaveAndReachSteam()
        {
            IMRole player;
            using (HostRun run = Boot(out player))
            {
                // Three kills, each with value "1", finish achievement 4002 and mark it new.
                for (int i = 0; i < 3; i++)
                    LAchievement.DoAchievement(AchievementType.KillTheMonster, "1", 0);
                IMAchievement kills = LAchievement.AchievementList().Single(c => c.ID == 4002);
                Assert.True(kills.IsFinished && kills.IsNew);
                int stat;
                bool achieved;
                // The Steam stat STAT_KILLED holds 3, one per kill, and the achievement named from
                // the record ID, ACHIEVEMENT_4002, is set.
                Assert.True(SteamUserStats.GetStat("STAT_KILLED", out stat) && stat == 3);
                Assert.True(SteamUserStats.GetAchievement("ACHIEVEMENT_4002", out achieved) && achieved);
                string file = Utility.GeWriteAblePath() + "PlayerPrefs/Achievement.prefs";
                // The file may be written some frames later, so this polls for up to 120 frames.
                // The file holds HttpBase64 text, which is decoded before looking for the record
                // with ID 4002 and value "3".
                bool saved = EngineLoop.RunUntil(() => File.Exists(file) && CryptoHelper.HttpBase64Decode(File.ReadAllText(file, Encoding.UTF8)).Contains("\"ID\":4002,\"Value\":\"3\""), 120);
                // On failure the message carries the decoded file, or "no file" when it was never
                // written.
                Assert.True(saved, File.Exists(file) ? CryptoHelper.HttpBase64Decode(File.ReadAllText(file, Encoding.UTF8)) : "no file");

                // A record finished elsewhere (an event) is synced by a new Steam component once it runs.
                LAchievement.AchievementList().Add(new IMAchievement { ID = 4999, IsFinished = true });
                // Creates an object named Steamworks carrying GameToSteamAchievements. The two
                // frames after it let it run and push finished records, 4999 among them.
                Host.Placeholders.Make("Steamworks", null, "GameToSteamAchievements");
                run.Do("wait 2");
                Assert.True(SteamUserStats.GetAchievement("ACHIEVEMENT_4999", out achieved) && achieved);
            }
        }

        [Fact]
        public void AchievementValuesFinishOnlyTheirOwnRows()
        {
            IMRole player;
            using (HostRun run = Boot(out player))
            {
                // Strengthen with value "skill" finishes no row, while "base" finishes 4001 and
                // leaves 4004. A row finishes only on its own value.
                LAchievement.DoAchievement(AchievementType.Strengthen, "skill", 0);
                Assert.DoesNotContain(LAchievement.AchievementList(), c => c.IsFinished);
                LAchievement.DoAchievement(AchievementType.Strengthen, "base", 0);
                Assert.True(LAchievement.AchievementList().Single(c => c.ID == 4001).IsFinished);
                Assert.False(LAchievement.AchievementList().Single(c => c.ID == 4004).IsFinished);

                // Neither a copper junior licence nor a gold trainee licence finishes 4003, but
                // the junior licence with gold does, so both the licence type and the cup are
                // matched.
                LAchievement.DoAchievement(AchievementType.ObtainALicense, LAchievement.GetObtainALicenseValue(LicenseType.JuniorHunter, LicenseCupType.Copper));
                LAchievement.DoAchievement(AchievementType.ObtainALicense, LAchievement.GetObtainALicenseValue(LicenseType.TraineeHunterLicense, LicenseCupType.Gold));
                Assert.False(LAchievement.AchievementList().Single(c => c.ID == 4003).IsFinished);
                LAchievement.DoAchievement(AchievementType.ObtainALicense, LAchievement.GetObtainALicenseValue(LicenseType.JuniorHunter, LicenseCupType.Gold));
                Assert.True(LAchievement.AchievementList().Single(c => c.ID == 4003).IsFinished);

                IMAchievementData data = SingletonBase<AchievementManager>.Instance.AchievementData;
                // A copper 4002 is added, then a gold 4001. MaxLicense stays at 4002, so here the
                // licence ID outranks the cup.
                LAchievement.AddLicense(new IMRoleLicense { LicenseID = 4002, CupType = LicenseCupType.Copper });
                LAchievement.AddLicense(new IMRoleLicense { LicenseID = 4001, CupType = LicenseCupType.Gold });
                Assert.Equal(4002, data.MaxLicense.LicenseID);
                // An arrival at 2002 and then at 2001 keeps 2002 as the farthest; the later, lower
                // one does not replace it.
                LAchievement.AddArrivals(2002, "b");
                LAchievement.AddArrivals(2001, "a");
                Assert.Equal(2002, data.FarthestArrivalGate);
                // Each call adds one to the zero that the fresh achievement data starts at.
                LAchievement.AddKilled();
                LAchievement.AddPlayerDead();
                Assert.Equal(1, data.KilledTotalNum);
                Assert.Equal(1, data.DeadTotalNum);
            }
        }

        [Fact]
        public void StrengthenSpendsGoldUpToTheNextLevel()
        {
            using (HostRun run = Props2Tests.Enter())
            {
                IMRole player = LPlayerStatus.GetCurrentPlayerStatus();
                player.Gold = 1000;
                // The shortcut list must hold exactly one entry, the potion, or Single throws.
                int potions = player.ShortcutKeyList.Single().Num;
                // At the yard's rest point (x -5.5) R opens the rest menu, whose first entry is strengthen.
                Props2Tests.WalkLeftTo(-5f);
                run.Do("wait 5", "key R");
                Assert.True(run.RunUntilShown("[show] Page_Rest", 10));
                run.Do("wait 1", "key Return");
                Assert.True(run.RunUntilShown("[show] Page_Strengthen", 10));
                run.Do("wait 1", "key Return");
                Assert.True(run.RunUntilShown("[show] Page_StrengthenDetail", 10));
                // The potion count is the first entry: a press spends 1, holding spends 200 / 50 a repeat; the 2 past the
                // cost are lost at the level-up, which stops the hold.
                run.Do("key Return", "key Return 200");
                // Traced: 1000 − 798 = 202 gold gone, 200 for level 2 and the 2 lost at the
                // level-up. The level-up also raises the potion limit to 4 and adds one potion to
                // the shortcut.
                IMRoleFunctional potion = player.FunctionaList.Single(c => c.EntityID == 1);
                Assert.Equal(2, potion.Level);
                Assert.Equal(798, player.Gold);
                Assert.Equal(4, player.MaxTreatmentPotionNum);
                Assert.Equal(potions + 1, player.ShortcutKeyList[0].Num);

                // With no gold, a press shows message ui_102.
                player.Gold = 0;
                run.Do("key Return");
                Assert.True(run.RunUntilShown("LbMsg: ui_102", 5));
                // At level 5 with 10 gold, a press shows the other message, ui_100, and takes no
                // gold.
                potion.Level = 5;
                player.Gold = 10;
                run.Do("key Return");
                Assert.True(run.RunUntilShown("LbMsg: ui_100", 5));
                Assert.Equal(10, player.Gold);
                UIUtility.CloseWindow(true);
            }
        }

        [Fact]
        public void DropsArePickedUpAndThePotionIsUsedInAGate()
        {
            ResetUIPool();
            using (HostRun run = GateRun.Enter())
            {
                GameObject player = GateRun.Player;
                IMRole status = LPlayerStatus.GetCurrentPlayerStatus();
                double gold = status.Gold;
                // Gold drops fall next to the player and are absorbed when they come near (auto pick-up).
                Assert.NotNull(LPlayerStatus.CreateDropPropsModel(player, 4001, 2));
                Assert.Equal(2, LMapStatus.GetCurrentStageStatus().DropPropsList.Count(c => c.PropsID == 4001));
                // The two drops add 20 gold together, and up to 300 frames are given for them to
                // drift in. On failure the message shows the gold and the engine's exceptions.
                Assert.True(EngineLoop.RunUntil(() => status.Gold == gold + 20, 300), "gold " + status.Gold + string.Join("\n", EngineLoop.Exceptions));
                Assert.DoesNotContain(LMapStatus.GetCurrentStageStatus().DropPropsList, c => c.PropsID == 4001);

                // The shortcut item the potion enhancement gave: H plays the restore animation, whose call uses one and
                // restores 30 % of the life limit.
                IMRoleShortcutKey potion = status.ShortcutKeyList.Single();
                Assert.Equal(6, potion.PropsID);
                int num = potion.Num;
                // HP is set low so that the restore can be measured from 10.
                status.CurHP = 10;
                run.Do("key H 2");
                // Waits until the count drops, then 120 more frames for the animation to end, so
                // that a second use would show; exactly one potion is spent.
                Assert.True(EngineLoop.RunUntil(() => potion.Num < num, 240), "no potion used");
                run.Do("wait 120");
                Assert.Equal(num - 1, potion.Num);
                // The restore is truncated to an int: with a LifeLimit of 105, the result is 10 +
                // (int)31.5 = 41.
                Assert.Equal(10 + (int)(status.FightAttribute.LifeLimit * 0.3f), status.CurHP);
            }
        }

        [Fact]
        public void MenuOpensAndClosesInAGateShowsTheRaisedLevelAndExitsToTheTitle()
        {
            ResetUIPool();
            using (HostRun run = GateRun.Enter())
            {
                IMRole status = LPlayerStatus.GetCurrentPlayerStatus();
                CharInstanceModel model = GateRun.Player.GetComponent<CharInstanceModel>();
                // Escape opens the menu, which stays open with its panels, and closes it again.
                run.Do("key Escape", "wait 2");
                // An open menu also sets LGame.IsStop, and closing the menu clears it.
                Assert.True(AppUI.GetPage<Page_PlayerInfo>().gameObject.activeSelf && LGame.IsStop);
                Assert.Contains("Page_PlayerInfo/PlayerAttr/ATKValue: 10", run.Output);
                // The kill line shows tag ui_1450 followed by the achievement data's kill count.
                Assert.Contains("Page_PlayerInfo/GradePanel/KilledTotalNum: ui_1450 " + SingletonBase<AchievementManager>.Instance.AchievementData.KilledTotalNum, run.Output);
                run.Do("key Escape", "wait 2");
                Assert.False(AppUI.GetPage<Page_PlayerInfo>().gameObject.activeSelf || LGame.IsStop);

                // Level 2 needs 300 experience in all: one short of it is no level, the exact total is.
                Assert.False(LPlayerStatus.ChangeExp(GateRun.Player.name, 299, model));
                Assert.Equal(1, status.Level);
                int mastery = status.MasteryNum;
                Assert.True(LPlayerStatus.ChangeExp(GateRun.Player.name, 1, model));
                Assert.Equal(2, status.Level);
                // The level-up adds one mastery point and sets current HP to the new life limit.
                Assert.Equal(mastery + 1, status.MasteryNum);
                Assert.Equal(status.FightAttribute.LifeLimit, status.CurHP);
                // 1000 more, 1300 in all, reaches no further level here, so the call returns
                // false.
                Assert.False(LPlayerStatus.ChangeExp(GateRun.Player.name, 1000, model));

                // Reopening the menu after 10 frames shows the raised attack and the current gold.
                run.Do("key Escape", "wait 10");
                Assert.Contains("Page_PlayerInfo/PlayerAttr/ATKValue: " + status.FightAttribute.Attack, run.Output);
                Assert.Contains("Page_PlayerInfo/TextDiamon: " + status.Gold, run.Output);
                // Return on the first menu entry opens the chip page.
                run.Do("key Return");
                Assert.True(run.RunUntilShown("[show] Page_Mchip", 10));

                // Back on the menu, exit (the sixth entry) asks first, then the title's menu opens the archives.
                run.Do("key Escape", "key S", "key S", "key S", "key S", "key S", "key Return", "wait 2");
                // Return confirms dialog ui_1601, the main scene loads and the dialog closes.
                Assert.Contains("DialogBoxWindow/TextContent: ui_1601", run.Output);
                run.Do("key Return");
                Assert.True(run.RunUntilShown("[scene] main", 60));
                Assert.False(AppUI.GetWindow<DialogBoxWindow>().gameObject.activeSelf);
                // After 250 frames on the title, two Returns pass through its menu to the archive
                // page. On failure the whole output is the message.
                run.Do("wait 250", "key Return", "key Return");
                Assert.True(run.RunUntilShown("[show] Page_Archive", 10), run.Output);
            }
        }

        [Fact]
        public void AnUpgradedChipReplacesTheWornOne()
        {
            using (HostRun run = Props2Tests.Enter())
            {
                IMRole status = LPlayerStatus.GetCurrentPlayerStatus();
                // Installing chip 4003 wears it and removes it from the props list.
                Props2Tests.Install(run, 4003);
                Assert.Equal(new[] { 4003 }, status.ListMChips().Select(c => c.PropsID).ToArray());
                Assert.DoesNotContain(status.PropsList, c => c.PropID == 4003);

                // Rest menu, strengthen, the chips' entry (the fourth): holding Return spends the 100 of level 2.
                status.Gold = 100;
                Props2Tests.WalkLeftTo(-5f);
                run.Do("wait 5", "key R");
                Assert.True(run.RunUntilShown("[show] Page_Rest", 10));
                run.Do("wait 1", "key Return");
                Assert.True(run.RunUntilShown("[show] Page_Strengthen", 10));
                // Three S presses move from the first entry to the chips' entry, the fourth.
                run.Do("wait 1", "key S", "key S", "key S", "key Return");
                Assert.True(run.RunUntilShown("[show] Page_StrengthenDetail", 10));
                run.Do("wait 2", "key Return 200");
                // The upgrade record keyed "chip_attack" now points at 4004, and the worn 4003 has
                // been replaced by 4004. Neither chip appears among loose props.
                IMRoleEquipmentUpgrade upgrade = status.EquipmentUpgradeList.Single(c => c.PropsSignal == "chip_attack");
                Assert.Equal(new[] { 4004 }, status.ListMChips().Select(c => c.PropsID).ToArray());
                Assert.DoesNotContain(status.PropsList, c => c.PropID == 4003 || c.PropID == 4004);
                Assert.Equal(4004, upgrade.PropsID);
                Assert.Equal(0, status.Gold);
            }
        }
    }
}
