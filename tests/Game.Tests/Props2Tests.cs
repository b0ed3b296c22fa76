/*
 * Tests that drive the Props_Yard gate with key presses, console lines and direct calls into the
 * game's logic, then check the player's status along with the lines the run prints. Enter resets
 * the UI pool and the static list of pick-ups before entering the gate. DropAtPlayer spawns a prop
 * and waits until it has landed and its info box is shown, and Install builds on it to put a chip
 * into place. Pages are detected by "[show] Page_..." lines in run.Output. ShownAgain counts those
 * lines so that a page shown earlier in the same run doesn't satisfy the wait. Chips, Dropped,
 * Status and Faults read state for the asserts, and each test ends by expecting no script
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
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
    /// <summary>
    /// Chips, weapons, clothes and the prop info box in a gate, breaking objects, skill and weapon strengthening,
    /// equipment intensifying and skill mastery, through the program's pages and objects. The gate is
    /// Props_Yard (a crate and a barrel in a slash's reach of the start, a door behind it, and left of the start the tips
    /// of a reward chest, a rest point and a wardrobe).
    /// </summary>
    public class Props2Tests
    {
        /// <summary>Enters Props_Yard; the pick-ups of earlier runs (a static list their OnDestroy empties) are let go.</summary>
        internal static HostRun Enter()
        {
            PropsTests.ResetUIPool();
            PropsTrigger.AllPropsTrigger.Clear();
            return GateRun.Enter("Props_Yard");
        }

        /// <summary>Exceptions thrown by the game's scripts during the run.</summary>
        static List<Exception> Faults()
        {
            // ToList takes a snapshot, so the assert sees the exceptions as they stood at that
            // moment.
            return EngineLoop.Exceptions.ToList();
        }

        static IMRole Status
        {
            // The status is fetched on every access rather than cached.
            get { return LPlayerStatus.GetCurrentPlayerStatus(); }
        }

        static int[] Chips()
        {
            // The props IDs of the installed chips in list order, which the tests compare against
            // arrays such as { 4005 }.
            return Status.ListMChips().Select(c => c.PropsID).ToArray();
        }

        static PropsTrigger[] Dropped(int propsID)
        {
            // The c check (Unity's bool conversion) skips entries whose object has been destroyed.
            return PropsTrigger.AllPropsTrigger.Where(c => c && c.PropsID == propsID).ToArray();
        }

        /// <summary>Installs a chip as play does: dropped at the player, a tap of R opens the chip page, Return puts it in the first free place.</summary>
        internal static void Install(HostRun run, int propsID)
        {
            DropAtPlayer(run, propsID);
            // A two-frame press of R is a tap; a long hold sells the drop instead, as a later test
            // shows. ShownAgain is needed because an earlier Install has already printed this
            // page's show line.
            Assert.True(ShownAgain(run, "[show] Page_MchipChage", () => run.Do("key R 2"), 10));
            run.Do("wait 2", "key Return", "wait 30");
        }

        /// <summary>Runs until the output holds text once more than now (false after maxFrames).</summary>
        static bool ShownAgain(HostRun run, string text, Action act, int maxFrames = 150)
        {
            // Regex.Escape is needed because the brackets in "[show]" are regex metacharacters.
            // The count is taken before act, so lines already in the output don't count.
            int count = Regex.Matches(run.Output, Regex.Escape(text)).Count;
            act();
            // If the text appeared once before act, this waits until it appears a second time.
            return EngineLoop.RunUntil(() => Regex.Matches(run.Output, Regex.Escape(text)).Count > count, maxFrames);
        }

        /// <summary>Drops a prop at the player's feet and runs until it has fallen back there with its info box shown.</summary>
        static PropsTrigger DropAtPlayer(HostRun run, int propsID, bool forSale = false)
        {
            GameObject drop = LPlayerStatus.CreateDropPropsModel(GateRun.Player, propsID, 1);
            // The for-sale flag is set before any frame runs.
            drop.GetComponent<PropsTrigger>().IsItForSale = forSale;
            PropInfoBoxWindow box = AppUI.GetWindow<PropInfoBoxWindow>();
            // Ninety frames let the drop fall. Then up to 60 more are allowed until it is below y
            // 0.3 and the info box is active and aimed at this very drop.
            run.Do("wait 90");
            Assert.True(EngineLoop.RunUntil(() => drop.transform.position.y < 0.3f && box.gameObject.activeSelf && box.TargetObj == drop, 60), "no info box for " + propsID);
            return drop.GetComponent<PropsTrigger>();
        }

        /// <summary>Holds A until the player is left of x.</summary>
        internal static void WalkLeftTo(float x)
        {
            InputFeed.Press(KeyCode.A);
            // This waits at most 180 frames, and A is released whether or not x was reached.
            EngineLoop.RunUntil(() => GateRun.Player.transform.position.x < x, 180);
            InputFeed.Release(KeyCode.A);
        }

        [Fact]
        public void AChipIsUninstalledFromTheMenuAndDropped()
        {
            using (HostRun run = Enter())
            {
                // Chip 4003 takes 3 power and 4005 takes 5, so 8 of the limit of 10 is used.
                Install(run, 4003);
                Install(run, 4005);
                // Escape opens the player info page, whose first entry (Return) is the chip page.
                run.Do("key Escape");
                Assert.True(run.RunUntilShown("[show] Page_PlayerInfo", 10));
                run.Do("key Return");
                Assert.True(run.RunUntilShown("[show] Page_Mchip", 10));
                run.Do("wait 2");
                Assert.Contains("Page_Mchip/MagicChipTotalPow: 8/10", run.Output);
                // Return on the first installed chip (4003) asks for confirmation with ui_61, and
                // the next Return confirms it.
                run.Do("key Return", "wait 2");
                Assert.Contains("TextContent: ui_61", run.Output);
                run.Do("key Return", "wait 20");
                // Once uninstalled, 4003 is neither installed nor held. It lies as a single
                // pick-up, and the power left is 8 - 3 = 5.
                Assert.Equal(new[] { 4005 }, Chips());
                Assert.Single(Dropped(4003));
                Assert.DoesNotContain(Status.PropsList, c => c.PropID == 4003);
                Assert.Contains("Page_Mchip/TextPowTJ: 5/10", run.Output);
                Assert.Empty(Faults());
            }
        }

        [Fact]
        public void ADroppedChipIsInstalledWithinThePowerLimit()
        {
            using (HostRun run = Enter())
            {
                Install(run, 4003);
                DropAtPlayer(run, 4013);
                // A tap on the new drop opens the chip page directly.
                run.Do("key R 2");
                Assert.True(run.RunUntilShown("[show] Page_MchipChage", 10));
                // The new chip's place: 3 + 9 is past the limit of 10.
                run.Do("wait 2", "key Return", "wait 2");
                // The refusal shows ui_58, and the installed chips stay unchanged.
                Assert.Contains("LbMsg: ui_58", run.Output);
                Assert.Equal(new[] { 4003 }, Chips());
                // In place of the installed one: 9 fits.
                run.Do("key A", "key Return", "wait 2");
                Assert.Contains("TextContent: ui_62", run.Output);
                // Once confirmed (ui_62), 4013 replaces 4003, which is dropped again, and the game
                // is no longer stopped.
                run.Do("key Return", "wait 30");
                Assert.Equal(new[] { 4013 }, Chips());
                Assert.Empty(Dropped(4013));
                Assert.Single(Dropped(4003));
                Assert.False(LGame.IsStop);
                Assert.Empty(Faults());
            }
        }

        [Fact]
        public void AChipForSaleIsBoughtOnlyWithTheGold()
        {
            using (HostRun run = Enter())
            {
                // Fifty gold is short of the price, so the tap shows ui_1181 and no chip page
                // opens.
                Status.Gold = 50;
                DropAtPlayer(run, 4005, true);
                run.Do("key R 2", "wait 2");
                Assert.Contains("LbMsg: ui_1181", run.Output);
                Assert.DoesNotContain("[show] Page_MchipChage", run.Output);

                // With 100 gold the chip is bought: 100 - 40 leaves a price of 60 taken on
                // install.
                Status.Gold = 100;
                run.Do("key R 2");
                Assert.True(run.RunUntilShown("[show] Page_MchipChage", 10));
                run.Do("wait 2", "key Return", "wait 30");
                Assert.Equal(new[] { 4005 }, Chips());
                Assert.Equal(40, Status.Gold);
                Assert.Empty(Dropped(4005));
                Assert.Empty(Faults());
            }
        }

        [Fact]
        public void HoldingTheKeySellsADropAndATapPicksItUp()
        {
            using (HostRun run = Enter())
            {
                // The gold is read before the sale, so the gain can be checked as exactly 10.
                double gold = Status.Gold;
                DropAtPlayer(run, 4003);
                // A fifth of the price (50) after 1.3 s.
                run.Do("key R 90", "wait 2");
                Assert.Equal(gold + 10, Status.Gold);
                Assert.Empty(Dropped(4003));
                Assert.Contains("LbMsg: item_1 +10", run.Output);
                Assert.DoesNotContain(Status.PropsList, c => c.PropID == 4003);

                DropAtPlayer(run, 4007);
                // A tap on 4007 adds it to the props list with Num 1, and the gold stays as it
                // was.
                run.Do("key R 2", "wait 2");
                Assert.Equal(1, Status.PropsList.Single(c => c.PropID == 4007).Num);
                Assert.Empty(Dropped(4007));
                Assert.Equal(gold + 10, Status.Gold);
                Assert.Empty(Faults());
            }
        }

        [Fact]
        public void SideWeaponsFillAnEmptySlotOrSwapTheOldOneOut()
        {
            using (HostRun run = Enter())
            {
                DropAtPlayer(run, 4010);
                run.Do("key R 2");
                Assert.True(run.RunUntilShown("[show] Page_WeaponChage", 10));
                // The first side weapon goes into the first of the two slots; 0 marks the one
                // still empty.
                run.Do("wait 2", "key Return", "wait 30");
                Assert.Equal(new[] { 4010, 0 }, Status.OtherWeaponList.Select(c => c.PropsID).ToArray());
                Assert.Empty(Dropped(4010));
                Assert.False(LGame.IsStop);

                DropAtPlayer(run, 4011);
                // The second pick opens the weapon page again, so the wait counts a new show line.
                Assert.True(ShownAgain(run, "[show] Page_WeaponChage", () => run.Do("key R 2"), 10));
                // The selection is on the occupied first slot, so a swap asks for confirmation
                // with ui_116.
                run.Do("wait 2", "key Return", "wait 2");
                Assert.Contains("TextContent: ui_116", run.Output);
                run.Do("key Return", "wait 30");
                // 4011 replaces 4010 in the first slot, 4010 is dropped, and the second slot
                // remains 0.
                Assert.Equal(new[] { 4011, 0 }, Status.OtherWeaponList.Select(c => c.PropsID).ToArray());
                Assert.Empty(Dropped(4011));
                Assert.Single(Dropped(4010));
                Assert.Empty(Faults());
            }
        }

        [Fact]
        public void TheMainWeaponIsSwappedAndTheOldOneDropped()
        {
            using (HostRun run = Enter())
            {
                DropAtPlayer(run, 4002);
                // This page is opened through the debug console rather than by a tap of R.
                run.Console("OpenPage Page_MainWeaponChage");
                Assert.True(run.RunUntilShown("[show] Page_MainWeaponChage", 10));
                run.Do("wait 2", "key Return", "wait 2");
                Assert.Contains("TextContent: ui_116", run.Output);
                run.Do("key Return", "wait 30");
                Assert.Equal(4002, Status.EquipmentList.Single(c => c.Slot == EquipmentSlot.Weapon).PropsID);
                Assert.Empty(Dropped(4002));
                // The previous main weapon, 118, is dropped, and neither it nor 4002 stays in the
                // props list.
                Assert.Single(Dropped(118));
                Assert.DoesNotContain(Status.PropsList, c => c.PropID == 118 || c.PropID == 4002);
                // The child Lachesis_weapon_GP01 is deactivated once the main weapon is swapped.
                Assert.False(GateRun.Player.transform.Find("Lachesis_weapon_GP01").gameObject.activeSelf);
                Assert.Empty(Faults());
            }
        }

        [Fact]
        public void TheEquipmentPageShowsTheShortcutAndTheWeapons()
        {
            using (HostRun run = Enter())
            {
                // A side weapon taken where it lies fills the empty slot.
                DropAtPlayer(run, 4010);
                run.Do("key R 2");
                Assert.True(run.RunUntilShown("[show] Page_WeaponChage", 10));
                run.Do("wait 2", "key Return", "wait 30", "key Escape");
                Assert.True(run.RunUntilShown("[show] Page_PlayerInfo", 10));
                // One S below the chip entry is the equipment entry on the player info page.
                run.Do("key S", "key Return");
                Assert.True(run.RunUntilShown("[show] Page_Equipment", 10));
                run.Do("wait 2");
                // There are three rows, the first with item_6, then the main weapon (118) and the
                // side weapon 4010; no fourth row is printed.
                Assert.Contains("Page_Equipment/Prop1Info/TextName: item_6", run.Output);
                Assert.Contains("Page_Equipment/Prop2Info/TextName: Props_118", run.Output);
                Assert.Contains("Page_Equipment/Prop3Info/TextName: item_4010", run.Output);
                Assert.DoesNotContain("Prop4Info/TextName", run.Output);
                Assert.Empty(Faults());
            }
        }

        [Fact]
        public void ClothesAndHairColourChangeOnTheClothesPage()
        {
            using (HostRun run = Enter())
            {
                Transform player = GateRun.Player.transform;
                // The default hair is shown before any change.
                Assert.True(player.Find("Lachesis_Hair_lachesis_hair_01").gameObject.activeSelf);
                // At the wardrobe's tip (x -8) R opens the clothes page.
                WalkLeftTo(-7.2f);
                run.Do("wait 5", "key R");
                Assert.True(run.RunUntilShown("[show] Page_ClothesChange", 10));
                // Hair row: the second owned hair (396); colour row below it: purple; outfit row below: 395.
                run.Do("wait 2", "key D", "key Return", "wait 2");
                Assert.Equal(396, Status.EquipmentList.Single(c => c.Slot == EquipmentSlot.Hair).PropsID);
                Assert.True(player.Find("Lachesis_Hair_lachesis_hair_horn").gameObject.activeSelf);
                Assert.False(player.Find("Lachesis_Hair_lachesis_hair_01").gameObject.activeSelf);
                run.Do("key S", "key Return", "wait 2");
                Assert.Equal(HairColor.Purple, Status.HairColor);
                // The colour is 161, 4, 153 on a 0–255 scale, converted to the 0–1 floats that
                // Color uses.
                Color hair = player.Find("Lachesis_Hair_lachesis_hair_horn").GetComponent<SkinnedMeshRenderer>().materials[0].GetColor("_Color");
                Assert.Equal(new Color(161 / 255f, 4 / 255f, 153 / 255f, 1), hair);
                run.Do("key S", "key Return", "wait 2");
                Assert.Equal(395, Status.EquipmentList.Single(c => c.Slot == EquipmentSlot.Fashion).PropsID);
                Assert.True(player.Find("Lachesis_Fashion_lachesis_clothes_penguin").gameObject.activeSelf);
                // Props 393 and 394 are still held after the changes.
                Assert.True(Status.PropsList.Any(c => c.PropID == 393) && Status.PropsList.Any(c => c.PropID == 394));
                run.Do("key Escape", "wait 2");
                // Escape closes both pages, leaves the player unpaused and the game running.
                Assert.False(GateRun.Player.GetComponent<CharCtr>().IsPause);
                Assert.False(AppUI.GetPage<Page_ClothesChange>().gameObject.activeSelf || AppUI.GetPage<Page_PlayerInfo>().gameObject.activeSelf || LGame.IsStop);
                Assert.Empty(Faults());
            }
        }

        [Fact]
        public void APickedRewardOpensItsDoor()
        {
            using (HostRun run = Enter())
            {
                // The door is taken from the gate's object list up front so its step can be read
                // after each pick.
                DoorObj door = LMapStatus.GetCurrentGateController().allObjList["PY_Door"].GetComponent<DoorObj>();
                // At the reward chest's tip (x -3) R offers the rewards; a material is dropped at the player.
                WalkLeftTo(-2.2f);
                run.Do("wait 5", "key R");
                Assert.True(run.RunUntilShown("[show] Page_MchipSelectOne", 10));
                // While the reward page is open, the game is stopped.
                Assert.True(LGame.IsStop);
                // Return takes the first reward, material 4007, which is dropped as one pick-up.
                // The door moves to step 1 and the game resumes.
                run.Do("wait 2", "key Return", "wait 2");
                Assert.Single(Dropped(4007));
                Assert.Equal(1, door.CurrentStep);
                Assert.False(LGame.IsStop);

                // Its tip offers them again: a chip goes to the chip page; the door opens once it is installed.
                door.Step(0);
                run.Do("wait 60");
                Assert.True(ShownAgain(run, "[show] Page_MchipSelectOne", () => run.Do("key R"), 10));
                // S selects the second reward, a chip. The door stays at 0 while the chip page is
                // open and reaches 1 only once the chip is installed.
                run.Do("wait 2", "key S", "key Return");
                Assert.True(run.RunUntilShown("[show] Page_MchipChage", 10));
                Assert.Equal(0, door.CurrentStep);
                run.Do("wait 2", "key Return", "wait 30");
                Assert.Equal(new[] { 4003 }, Chips());
                Assert.Equal(1, door.CurrentStep);
                Assert.False(LGame.IsStop);
                Assert.Empty(Faults());
            }
        }

        [Fact]
        public void SlashesBreakTheCrateAndTheBarrelWhichDrop()
        {
            using (HostRun run = Enter())
            {
                GateController gate = LMapStatus.GetCurrentGateController();
                GameObject crate = gate.allObjList["BreakItem_1"], barrel = gate.allObjList["PY_Barrel"];
                // The slash (row 3001) breaks scene items up to break level 1: the barrel breaks at the first hit,
                // the crate (HP 2) at its second.
                int slashes = 0;
                // The loop ends as soon as the crate is destroyed (Unity's bool conversion) or
                // after 4 slashes, and each slash gets 70 frames.
                for (; slashes < 4 && crate; slashes++)
                    run.Do("key J 2", "wait 70");
                Assert.False(barrel);
                Assert.False(crate);
                Assert.Equal(2, slashes);
                // The barrel and the crate together leave three 4007 pick-ups.
                Assert.Equal(3, Dropped(4007).Length);
                // Their status entries outlive the objects: the barrel's is dead and the crate's
                // Tag is 0.
                Assert.True(LMapStatus.FindObjectStatus<IMObjectBase>("PY_Barrel", "").IsDead);
                Assert.Equal(0, LMapStatus.FindObjectStatus<IMObjectBase>("BreakItem_1", "").Tag);
                Assert.Empty(Faults());
            }
        }

        [Fact]
        public void SkillsAndWeaponsAreStrengthenedWithGold()
        {
            using (HostRun run = Enter())
            {
                IMRole status = Status;
                // The sword is picked up where it lies (a tap of R; the old weapon drops).
                DropAtPlayer(run, 4002);
                run.Do("key R 2", "wait 30");
                // Single fails unless exactly one inherent skill is listed after the sword is
                // picked up.
                IMRoleSkillCast skill = status.SkillCastList.Single(c => c.IsInherentSkills);
                // The in-game menu's skill list (its third entry) holds the player's inherent skill.
                run.Do("key Escape");
                Assert.True(run.RunUntilShown("[show] Page_PlayerInfo", 10));
                run.Do("key S", "key S", "key Return");
                Assert.True(run.RunUntilShown("[show] Page_Skill", 10));
                Assert.Contains("Page_Skill/SkillList/Content/SkillItem/Name: skill_4001", run.Output);
                // The two Escapes back out of the skill page and the player info page.
                run.Do("key Escape", "wait 2", "key Escape", "wait 2");
                // Uses of 49 and 199 leave each item one short of its cost (50 and 200), so one
                // press reaches it. Gold goes from 10 to 9 to 8, one per strengthening.
                skill.CurrentUse = 49;
                IMRoleEquipmentUpgrade sword = status.EquipmentUpgradeList.Single(c => c.PropsSignal == "sword");
                sword.CurrentUse = 199;
                status.Gold = 10;
                // Attack is read before the sword is strengthened: a quarter of 14 is 3.5, and the
                // integer attack rises by 3.
                int attack = status.FightAttribute.Attack;
                // At the yard's rest point R opens the rest menu, whose first entry is strengthen.
                WalkLeftTo(-5f);
                run.Do("wait 5", "key R");
                Assert.True(run.RunUntilShown("[show] Page_Rest", 10));
                run.Do("wait 1", "key Return");
                Assert.True(run.RunUntilShown("[show] Page_Strengthen", 10));
                // S and Return open the skill entry's detail, the second on the strengthen menu.
                run.Do("wait 1", "key S", "key Return");
                Assert.True(run.RunUntilShown("[show] Page_StrengthenDetail", 10));
                // Level 1 of the skill costs 50: the press spends the last one.
                run.Do("wait 2", "key Return", "wait 2");
                Assert.Equal(1, skill.Level);
                Assert.Equal(9, status.Gold);
                Assert.Contains("Page_StrengthenDetail/BFB: 20.00%", run.Output);

                // Back on the strengthen menu, the weapons' entry is the next.
                run.Do("key Escape", "wait 2");
                Assert.True(ShownAgain(run, "[show] Page_StrengthenDetail", () => run.Do("key S", "key Return"), 10));
                // Level 2 of the sword costs 200 and adds a quarter of the weapon's attack (14).
                run.Do("wait 2", "key Return", "wait 2");
                Assert.Equal(2, sword.Level);
                Assert.Equal(0.25f, sword.AttackAddition);
                Assert.Equal(attack + 3, status.FightAttribute.Attack);
                Assert.Equal(8, status.Gold);
                // The open windows are closed before the run is disposed.
                UIUtility.CloseWindow(true);
                Assert.Empty(Faults());
            }
        }

        [Fact]
        public void IntensifyingNeedsGoldAndMaterialsAndStopsAtLevelSeven()
        {
            using (HostRun run = Enter())
            {
                IMRole status = Status;
                // GetProps adds a sword, and ChangeEquipment puts it in the weapon slot by its ID,
                // returning the equipped item.
                IMRoleEquipment sword = LPlayerStatus.ChangeEquipment(LPlayerPropsStatus.GetProps(4002, 1).ID, EquipmentSlot.Weapon);
                // Only one material is held, so 500 gold is not enough: the level stays 0.
                LPlayerPropsStatus.GetProps(4007, 1);
                // Level 1: 2 materials and 100 gold (price 100 x 0.5 x 2^1).
                status.Gold = 500;
                LPlayerPropsStatus.IntensifyEquipment(true, null, sword, 4007);
                Assert.Equal(0, sword.Level);
                LPlayerPropsStatus.GetProps(4007, 1);
                // Two materials are held now, but 99 gold is one short.
                status.Gold = 99;
                LPlayerPropsStatus.IntensifyEquipment(true, null, sword, 4007);
                Assert.Equal(0, sword.Level);
                status.Gold = 100;
                int attack = sword.Attribute.Attack;
                // With exactly 100 gold the sword reaches level 1: the gold goes to 0, both
                // materials are used, attack rises by 2 and the log records "Sunder".
                LPlayerPropsStatus.IntensifyEquipment(true, null, sword, 4007);
                Assert.Equal(1, sword.Level);
                Assert.Equal(0, status.Gold);
                Assert.DoesNotContain(status.PropsList, c => c.PropID == 4007);
                Assert.Equal(attack + 2, sword.Attribute.Attack);
                Assert.Equal(new[] { "Sunder" }, sword.IntensifyLevelMaterialLog.ToArray());

                // Level 2: 4 materials and 200 gold.
                LPlayerPropsStatus.GetProps(4007, 6);
                status.Gold = 300;
                LPlayerPropsStatus.IntensifyEquipment(true, null, sword, 4007);
                Assert.Equal(2, sword.Level);
                Assert.Equal(100, status.Gold);
                Assert.Equal(2, status.PropsList.Single(c => c.PropID == 4007).Num);

                // Set directly to level 7, the sword stays there despite 20 materials and 100000
                // gold, and nothing is spent.
                sword.Level = 7;
                LPlayerPropsStatus.GetProps(4007, 20);
                status.Gold = 100000;
                LPlayerPropsStatus.IntensifyEquipment(true, null, sword, 4007);
                Assert.Equal(7, sword.Level);
                Assert.Equal(100000, status.Gold);
                Assert.Empty(Faults());
            }
        }

        [Fact]
        public void MasteriesOpenWithPointsInOrderAndAreReclaimed()
        {
            using (HostRun run = Enter())
            {
                IMRole status = Status;
                int attack = status.FightAttribute.Attack;
                int points = status.MasteryNum;
                // The console adds 4 points and records 4 in the achievement data under the
                // current status ID.
                run.Console("ChangeMastery 4");
                Assert.Equal(points + 4, status.MasteryNum);
                Assert.Equal(4, AchievementManager.Instance.AchievementData.GameMasteryNum[StatusManager.Instance.GStatus.ID]);
                // The points are set to exactly 4 so the costs below can be traced.
                status.MasteryNum = 4;

                // 4502 needs 4501 first; 4501 (2 points) adds skill 4001 and 5 attack.
                Assert.False(LSkillMastery.OpenMastery(status, 4502));
                Assert.True(LSkillMastery.OpenMastery(status, 4501));
                // An open mastery can't be opened again, so the points stay at 4 - 2 = 2.
                Assert.False(LSkillMastery.OpenMastery(status, 4501));
                Assert.Equal(2, status.MasteryNum);
                Assert.True(status.SkillCastList.Single(c => c.SkillID == 4001).IsEnable);
                Assert.Equal(attack + 5, status.FightAttribute.Attack);
                // 4502 costs 3.
                Assert.False(LSkillMastery.OpenMastery(status, 4502));
                // Two slashes break the crate, whose mastery point drops at the player and is taken at once.
                run.Do("key J 2", "wait 70", "key J 2", "wait 70");
                // The crate's point brings 2 to 3, which exactly pays for 4502 and leaves 0. It
                // also enables the double jump, with an extra jump limit of 1.
                Assert.True(LSkillMastery.OpenMastery(status, 4502));
                Assert.Equal(0, status.MasteryNum);
                Assert.True(status.CanTwiceJump);
                Assert.Equal(1, GateRun.Player.GetComponent<CharCtr>().m_ExtraJumpingLimit);

                // Reclaiming returns both costs, 0 + 2 + 3 = 5, clears the open list and undoes
                // the skill, the double jump and the attack.
                run.Console("ReclaimOneMastery 1");
                Assert.Equal(5, status.MasteryNum);
                Assert.Empty(status.OpenMasteryList);
                Assert.False(status.SkillCastList.Single(c => c.SkillID == 4001).IsEnable);
                Assert.False(status.CanTwiceJump);
                Assert.Equal(attack, status.FightAttribute.Attack);
                Assert.Empty(Faults());
            }
        }
    }
}
