/*
 * Drives the game from the GateLoading scene through HostRun with scripted key presses and waits,
 * then checks the text log it writes: "[show] page", "[scene] name" and "path: text" lines. Title
 * boots to an open title menu, and After cuts out only the output added by its own script lines,
 * so each check sees just the new lines. The tests cover menu navigation, starting a new game,
 * saving at a rest point and continuing from it, deleting a save slot, settings and key bindings,
 * the choice of pad plan by joystick name, and the opening of a new cycle. Singletons such as
 * StatusManager and GameSettingManager live across tests, so tests call GateRun.ResetStatics and
 * wrap files in ArchiveSandbox or SettingsSandbox.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The title menu, new game, archives and settings.</summary>
    public class TitleTests
    {
        /// <summary>Boots to the title page and presses a key after its 4 s: the menu shows with "start" selected.</summary>
        static HostRun Title(bool server = false)
        {
            // This is reset to true because the key-binding screens leave it false while they wait
            // for a key.
            Control_PressToMove.CanPressMove = true;
            // A fresh status means the title never starts with a game left over from an earlier
            // test.
            StatusManager.Instance.CreateNewStatus();
            HostRun run = new HostRun("GateLoading", server);
            Assert.True(run.RunUntilShown("[show] Page_Main", 300));
            // A wait of 250 gets past the title's delay; the first test shows that a key after
            // only 120 is ignored.
            run.Do("wait 250", "key Return");
            Assert.Contains("Page_Main/MenuObj/ContentObj/start/text: Start", run.Output);
            return run;
        }

        /// <summary>Runs script lines and returns the output they added.</summary>
        static string After(HostRun run, params string[] lines)
        {
            // Output only grows, so its length before the script is where the new text begins.
            int mark = run.Output.Length;
            run.Do(lines);
            return run.Output.Substring(mark);
        }

        [Fact]
        public void TitleMenuOpensEachEntryAndExitQuits()
        {
            using (HostRun run = new HostRun("GateLoading"))
            {
                Assert.True(run.RunUntilShown("[show] Page_Main", 300));
                // This key comes before the title's delay has passed, so no menu appears.
                run.Do("wait 120", "key Return");
                Assert.DoesNotContain("MenuObj/ContentObj/start/text", run.Output);
                // Together with the earlier wait, this makes 250, and the same key now opens the
                // menu.
                run.Do("wait 130", "key Return");
                Assert.Contains("Page_Main/MenuObj/ContentObj/start/text: Start", run.Output);

                // Escape returns to the main page with the selection kept, so each S steps one
                // entry further down: first system, then producer, and then the exit entry.
                Assert.Contains("[show] Page_Archive", After(run, "key Return"));
                Assert.Contains("[show] Page_Main", After(run, "key Escape"));
                Assert.Contains("[show] Page_System", After(run, "key S", "key Return"));
                Assert.Contains("[show] Page_Main", After(run, "key Escape"));
                Assert.Contains("[show] Page_Producer", After(run, "key S", "key Return"));
                Assert.Contains("[show] Page_Main", After(run, "key Escape"));
                run.Do("key S", "key Return");
                Assert.True(EngineLoop.HasQuit);
                // SpinUntil's timeout is in milliseconds, so the server has up to 5 s to log the
                // exit.
                Assert.True(SpinWait.SpinUntil(() => run.Server.Lines.Any(l => l.Contains("operating=exit")), 5000));
            }
        }

        [Fact]
        public void NewGameChoosesAModeAndTheOpeningEntersTheFirstGate()
        {
            // Gate statics from earlier tests are cleared before a new game enters a gate.
            GateRun.ResetStatics();
            using (ArchiveSandbox archives = new ArchiveSandbox())
            using (HostRun run = Title())
            {
                // With the save list moved aside by the sandbox, the archive list holds only the
                // new-game item.
                run.Do("key Return");
                Assert.Contains("ArchiveList/item_new/NewFileObj: New Game", run.Output);
                string mode = After(run, "key Return");
                Assert.Contains("[show] Page_SelectModel", mode);
                Assert.Contains("Page_SelectModel/ModelInfo: " + LLanguageInfo.GetValue("ui_1496"), mode);
                // Escape goes back to the slots; Return on the slot opens the mode page again.
                Assert.Contains("[show] Page_SelectModel", After(run, "key Escape", "wait 1", "key Return", "wait 1"));
                Assert.True(AppUI.GetPage<Page_SelectModel>().gameObject.activeSelf);
                // S moves to the second mode, and the info text changes with it.
                Assert.Contains("ModelInfo: " + LLanguageInfo.GetValue("ui_1497"), After(run, "key S"));

                IMGame before = StatusManager.Instance.GStatus;
                // Confirming the mode replaces GStatus with a new object in Roguelike mode and
                // starts the startop opening.
                string opening = After(run, "key Return", "wait 2");
                Assert.NotSame(before, StatusManager.Instance.GStatus);
                Assert.Equal(GameModelType.Roguelike, StatusManager.Instance.GStatus.GameModel);
                Assert.Contains("[show] Page_StartOP", opening);
                Assert.Contains("[scene] startop", opening);

                run.Do("wait 60", "key Return");
                Assert.True(run.RunUntilShown("[scene] Silent_Creek", 300));
                Assert.Equal("Silent_Creek", LMapStatus.CurrentGateName);
            }
        }

        [Fact]
        public void RestPointSavesAndTheArchiveContinuesIntoTheSavedStage()
        {
            // The unique ID keeps this test's save apart from any other, and lets the sandbox
            // delete its file afterwards.
            string id = "TitleTest_" + Guid.NewGuid().ToString("N");
            using (ArchiveSandbox archives = new ArchiveSandbox())
            {
                GateRun.ResetStatics();
                using (HostRun run = Title())
                {
                    // These keys open the archives, the new slot and the first mode. After 60,
                    // Return passes the opening, as in the new-game test.
                    run.Do("key Return", "key Return", "key Return", "wait 60", "key Return");
                    Assert.True(run.RunUntilShown("[show] Page_BattleUI", 900));
                    // The ID is only changed after the gate change has finished.
                    Assert.True(EngineLoop.RunUntil(() => !LMapStatus.InGateChange, 300));
                    StatusManager.Instance.GStatus.ID = id;
                    // The current exception count is marked here, so the later check looks only at
                    // exceptions raised from the rest point onwards.
                    int errors = EngineLoop.Exceptions.Count;
                    // To the rest point by the debug console's warp; R there opens its door and the rest menu.
                    EngineLoop.RunUntil(() => GateRun.Player.GetComponent<CharCtr>().m_MirrorJumpLastTime <= 0, 120);
                    run.Console("WarpGate 2001 168*0.05*0 False");
                    // The warp counts as done once the game is unpaused and the player stands
                    // beyond x 160.
                    Assert.True(EngineLoop.RunUntil(() => !LGame.IsPaused && GateRun.Player.transform.position.x > 160, 300));
                    string saved = After(run, "key R", "wait 5", "key S", "key Return");
                    Assert.Contains("[show] GameSaveArchiveTips", saved);
                    Assert.Contains("GameSaveArchiveTips/LbMsg: " + LLanguageInfo.GetValue("ui_1498"), saved);
                    // The game list is polled for up to 5 s, so the check does not depend on the
                    // save landing in the same frame.
                    Assert.True(SpinWait.SpinUntil(() => StatusManager.Instance.GetGameList().Any(g => g.ID == id), 5000));
                    // Each save is a file named ID plus "_GStatus.prefs" in the sandbox's folder.
                    Assert.True(File.Exists(archives.Dir + id + "_GStatus.prefs"));
                    Assert.DoesNotContain(EngineLoop.Exceptions.Skip(errors), e => e.StackTrace.Contains("Page_Rest"));
                    // The archives opened from the rest page close back to it, and Escape there lets play go on.
                    Assert.Contains("[show] Page_Archive", After(run, "key S", "key Return", "wait 1"));
                    run.Do("key Escape", "wait 1");
                    Assert.True(AppUI.GetPage<Page_Rest>().gameObject.activeSelf);
                    run.Do("key Escape", "wait 1");
                    // After the second Escape, neither the rest page nor the player info page is
                    // open, and the game is not stopped.
                    Assert.False(AppUI.GetPage<Page_Rest>().gameObject.activeSelf || AppUI.GetPage<Page_PlayerInfo>().gameObject.activeSelf || LGame.IsStop);
                }

                // Title makes a new status, so the second run can only reach the saved ID by
                // loading it from the archive.
                GateRun.ResetStatics();
                using (HostRun run = Title())
                {
                    string list = After(run, "key Return");
                    // The first slot's name is ui_88 followed by 1. On failure, the message shows
                    // the new output and the listed IDs.
                    Assert.True(list.Contains("ArchiveList/" + id + "/RecordName: " + LLanguageInfo.GetValue("ui_88") + "1"), list + string.Join(",", StatusManager.Instance.GetGameList().Select(g => g.ID)));
                    // Return on the first slot loads the save into the gate it was saved in.
                    run.Do("key Return");
                    Assert.True(run.RunUntilShown("[scene] Silent_Creek", 300));
                    Assert.True(EngineLoop.RunUntil(() => StatusManager.Instance.GStatus.ID == id, 300));
                    Assert.Equal(id, LMapStatus.StatusID);
                }
            }
        }

        [Fact]
        public void DeletingASlotAsksFirstAndLeavesTheOtherSlots()
        {
            // These produce three IDs of the form TitleTest_1_ followed by a GUID, with 2 and 3
            // for the others.
            string[] ids = Enumerable.Range(1, 3).Select(i => "TitleTest_" + i + "_" + Guid.NewGuid().ToString("N")).ToArray();
            using (ArchiveSandbox archives = new ArchiveSandbox())
            using (HostRun run = Title())
            {
                for (int i = 0; i < ids.Length; i++)
                {
                    StatusManager.Instance.CreateNewStatus();
                    StatusManager.Instance.GStatus.ID = ids[i];
                    // The slots get Gold 10, 20 and 30. The third slot's DiamonObj text is later
                    // checked for 30.
                    StatusManager.Instance.SaveAllStatus(new IMGameTable { ID = ids[i], MapName = "Silent_Creek", SaveTime = DateTime.Now, Gold = 10 * (i + 1) });
                }
                // Return opens the list, S moves from the first slot to the second, and Delete
                // opens a confirmation dialog instead of deleting.
                run.Do("key Return", "key S", "key Delete", "wait 1");
                Assert.True(AppUI.GetWindow<DialogBoxWindow>().gameObject.activeSelf);
                Assert.Contains("DialogBoxWindow/TextContent: " + LLanguageInfo.GetValue("ui_1464"), run.Output);
                // Escape cancels the dialog, so all three slots stay in their order.
                run.Do("key Escape", "wait 1");
                Assert.Equal(ids, StatusManager.Instance.GetGameList().Select(g => g.ID));

                // Return confirms this time, so only the second slot and its file are removed.
                string deleted = After(run, "key Delete", "wait 1", "key Return", "wait 1");
                Assert.Equal(new[] { ids[0], ids[2] }, StatusManager.Instance.GetGameList().Select(g => g.ID));
                Assert.False(File.Exists(archives.Dir + ids[1] + "_GStatus.prefs"));
                Assert.True(File.Exists(archives.Dir + ids[2] + "_GStatus.prefs"));
                Assert.Contains("ArchiveList/" + ids[2] + "/DiamonObj: 30", deleted);
                Assert.Contains("ArchiveList/item_new/NewFileObj: " + LLanguageInfo.GetValue("ui_1467"), deleted);
                // Closing the dialog gives movement back to the menus.
                Assert.True(Control_PressToMove.CanPressMove);
            }
        }

        [Fact]
        public void SettingsChangeVolumeLanguageGraphicsAndKeysAndANewRunReadsThemBack()
        {
            // The sandbox is made after Title, so it snapshots the settings as they are once the
            // title has booted. It is disposed before the run ends.
            using (HostRun run = Title())
            using (SettingsSandbox sandbox = new SettingsSandbox())
            {
                // Setting known starting values makes each key step below predictable.
                IMGameSetting setting = GameSettingManager.Instance.GameSetting;
                setting.Language = "en";
                setting.MainVolume = 1;
                setting.ResolutionRatioW = 1920;
                setting.ResolutionRatioH = 1080;
                Assert.Contains("[show] Page_System", After(run, "key S", "key Return"));

                // On the first row, A lowers the volume by one step, from 1 to 0.9.
                run.Do("key A");
                Assert.Equal(0.9, setting.MainVolume, 3);
                // Four S presses reach the language row. D moves it from en to zh_CN, and the tab
                // label is redrawn in that language.
                string language = After(run, "key S", "key S", "key S", "key S", "key D");
                Assert.Equal("zh_CN", setting.Language);
                Assert.Contains("SystemTab/ContentObj/set/Text: 常规", language);
                // E and then D take the resolution width from 1920 to 1600.
                run.Do("key E", "key D");
                Assert.Equal(1600, setting.ResolutionRatioW);

                // These keys open the keyboard table and start waiting for a key for Jump. M is
                // not bound to anything, so it is taken.
                run.Do("key E", "key E", "key S", "key S", "key S", "key S", "key Return", "wait 40");
                Assert.Contains("KeyboardTable/Jump/Key/TextKeyName: M", After(run, "key M", "wait 1"));
                Assert.True(Control_PressToMove.CanPressMove);

                // With this joystick name, pad plan 1 is used.
                InputFeed.SetJoystickNames("Wireless Controller");
                // JoystickButton3 is asked for Jump, and a dialog opens.
                run.Do("wait 2", "key Q", "key Return", "wait 30", "key JoystickButton3", "wait 2");
                Assert.Equal(1, OtherStatusManager.Instance.OtherStatus.HandlePlan);
                Assert.True(AppUI.GetWindow<DialogBoxWindow>().gameObject.activeSelf);
                // Confirming swaps the two bindings: Jump gets JoystickButton3 (△), and Attack2
                // gets Jump's old JoystickButton1 (╳).
                string swapped = After(run, "key Return", "wait 1");
                Assert.Contains("HandleTable/Jump/Key/TextKeyName: △", swapped);
                Assert.Contains("HandleTable/Attack2/Key/TextKeyName: ╳", swapped);

                // New managers rather than the Instance singletons are used to read the values
                // back under the sandbox path.
                IMGameSetting read = new GameSettingManager().GameSetting;
                Assert.Equal(0.9, read.MainVolume, 3);
                Assert.Equal("zh_CN", read.Language);
                Assert.Equal(1600, read.ResolutionRatioW);
                IMOtherStatus keys = new OtherStatusManager().OtherStatus;
                Assert.Equal("M", keys.Plan0Mapping[InputCode.Jump]);
                Assert.Equal("JoystickButton3", keys.Plan1Mapping[InputCode.Jump]);
                Assert.Equal("JoystickButton1", keys.Plan1Mapping[InputCode.Attack2]);
            }
        }

        [Fact]
        public void AKeyAlreadyBoundIsRefusedAndEnterLeavesTheBindingAsItWas()
        {
            using (HostRun run = Title())
            using (SettingsSandbox sandbox = new SettingsSandbox())
            {
                // This opens the keyboard table and starts waiting for a key for Jump.
                run.Do("key S", "key Return", "key E", "key E", "key E", "key S", "key S", "key S", "key S", "key Return", "wait 40");
                Assert.False(Control_PressToMove.CanPressMove);
                // J is already bound to Attack1, so it is refused with the ui_83 message, Jump
                // keeps Space, and the wait goes on.
                Assert.Contains("AppUI/LbMsg: " + LLanguageInfo.GetValue("ui_83"), After(run, "key J"));
                Assert.Equal("Space", LGameSetting.GetInputKeyboardKey(InputCode.Jump));
                Assert.False(Control_PressToMove.CanPressMove);
                // Return ends the wait with no change, and movement comes back.
                run.Do("key Return", "wait 1");
                Assert.True(Control_PressToMove.CanPressMove);
                Assert.Equal("Space", LGameSetting.GetInputKeyboardKey(InputCode.Jump));
                Assert.Equal("J", LGameSetting.GetInputKeyboardKey(InputCode.Attack1));
            }
        }

        [Fact]
        public void ThePadPlanFollowsTheJoystickAndAnAxisDirectionCountsAsAButton()
        {
            using (HostRun run = new HostRun("GateLoading", server: false))
            {
                // This joystick name gives pad plan 2.
                InputFeed.SetJoystickNames("Controller (Xbox One For Windows)");
                run.Do("wait 2");
                Assert.Equal(2, OtherStatusManager.Instance.OtherStatus.HandlePlan);
                // Holding Axis3 at -1 counts as the Skill1 button. It reads as Down on the first
                // frame and Press after that, and Up on the frame it is released; Skill2 is not
                // set off.
                InputFeed.SetAxis("Axis3", -1f);
                run.Do("wait 1");
                Assert.True(InputManager.HaveInput(InputCode.Skill1, KeyPressType.Down));
                Assert.False(InputManager.HaveInput(InputCode.Skill2, KeyPressType.Press));
                run.Do("wait 1");
                Assert.False(InputManager.HaveInput(InputCode.Skill1, KeyPressType.Down));
                Assert.True(InputManager.HaveInput(InputCode.Skill1, KeyPressType.Press));
                InputFeed.SetAxis("Axis3", 0f);
                run.Do("wait 1");
                Assert.True(InputManager.HaveInput(InputCode.Skill1, KeyPressType.Up));

                // This pair of axis values counts as LD and not as RD.
                InputFeed.SetAxis("AxisY", 0.8f);
                InputFeed.SetAxis("AxisX", -0.8f);
                run.Do("wait 1");
                Assert.True(InputManager.IsAxisLD());
                Assert.False(InputManager.IsAxisRD());

                InputFeed.SetJoystickNames("Wireless Controller");
                run.Do("wait 1");
                Assert.Equal(1, OtherStatusManager.Instance.OtherStatus.HandlePlan);
                // Under plan 1, Jump shows ╳, and JoystickButton1 sets off both Jump and UIEnter.
                Assert.Equal("╳", LGameSetting.GetInputKeyLabel(InputCode.Jump));
                InputFeed.Press(KeyCode.JoystickButton1);
                run.Do("wait 1");
                Assert.True(InputManager.HaveInput(InputCode.Jump, KeyPressType.Down));
                Assert.True(InputManager.HaveInput(InputCode.UIEnter, KeyPressType.Down));
                // With no joystick names, plan 0 comes back and Jump's label is Space again.
                InputFeed.SetJoystickNames();
                run.Do("wait 1");
                Assert.Equal(0, OtherStatusManager.Instance.OtherStatus.HandlePlan);
                Assert.Equal("Space", LGameSetting.GetInputKeyLabel(InputCode.Jump));
            }
        }

        [Fact]
        public void OpeningOfANewCycleEntersTheTownAfterThirtySeconds()
        {
            using (HostRun run = new HostRun("GateLoading", server: false))
            {
                Assert.True(run.RunUntilShown("[show] Page_Main", 300));
                StatusManager.Instance.CreateNewStatus();
                // With ReStart set, the startop opening is the one that follows a new cycle.
                StatusManager.Instance.GStatus.ReStart = true;
                // Clearing the gate name lets the check after the wait show that no gate was
                // entered yet.
                LMapStatus.CurrentGateName = null;
                UnityEngine.SceneManagement.SceneManager.LoadScene("startop");
                // After 1700 the town has still not been entered; it follows within the next 300.
                run.Do("wait 1700");
                Assert.Null(LMapStatus.CurrentGateName);
                Assert.True(EngineLoop.RunUntil(() => LMapStatus.CurrentGateName == "StarRiver town", 300));
            }
        }

        /// <summary>The save list starts empty; the test's saves are removed and the list put back after.</summary>
        sealed class ArchiveSandbox : IDisposable
        {
            /// <summary>
            /// The path is read when the sandbox is made, so it stays the same even if
            /// persistentDataPath changes later.
            /// </summary>
            public readonly string Dir = Application.persistentDataPath + "/PlayerPrefs/";
            readonly byte[] m_Table;

            public ArchiveSandbox()
            {
                // An existing save list is held in memory and deleted, so the game starts with no
                // slots.
                if (File.Exists(Dir + "GameStatusTable.prefs"))
                {
                    m_Table = File.ReadAllBytes(Dir + "GameStatusTable.prefs");
                    File.Delete(Dir + "GameStatusTable.prefs");
                }
            }

            public void Dispose()
            {
                // Dispose deletes the file of each game still listed, then the list file, and only
                // then writes back the list held in memory.
                foreach (IMGameTable game in StatusManager.Instance.GetGameList())
                    File.Delete(Dir + game.ID + "_GStatus.prefs");
                File.Delete(Dir + "GameStatusTable.prefs");
                if (m_Table != null)
                    File.WriteAllBytes(Dir + "GameStatusTable.prefs", m_Table);
            }
        }

        /// <summary>
        /// Settings and key files go to a folder of the test's own; the settings in memory and the data path come back after.
        /// </summary>
        sealed class SettingsSandbox : IDisposable
        {
            /// <summary>
            /// The settings and key status are kept as JSON text, so Dispose can rebuild objects
            /// from them that the test never touched.
            /// </summary>
            readonly string m_Path = Application.persistentDataPath;
            readonly string m_Dir = Path.Combine(Path.GetTempPath(), "title-tests-" + Guid.NewGuid().ToString("N"));
            readonly string m_Setting = JsonConvert.SerializeObject(GameSettingManager.Instance.GameSetting);
            readonly string m_Keys = JsonConvert.SerializeObject(OtherStatusManager.Instance.OtherStatus);

            public SettingsSandbox()
            {
                // The save list's path is read once, when StatusManager is made: it stays where it is.
                GC.KeepAlive(StatusManager.Instance);
                Application.persistentDataPath = m_Dir;
            }

            public void Dispose()
            {
                Application.persistentDataPath = m_Path;
                // The restored key status is handed to SetHandlePlan with its own plan, so the
                // plan is applied and not just stored.
                GameSettingManager.Instance.GameSetting = JsonConvert.DeserializeObject<IMGameSetting>(m_Setting);
                IMOtherStatus keys = JsonConvert.DeserializeObject<IMOtherStatus>(m_Keys);
                OtherStatusManager.Instance.OtherStatus = keys;
                keys.SetHandlePlan(keys.HandlePlan);
                // The folder is only deleted if it exists, because a test may save nothing to it.
                if (Directory.Exists(m_Dir))
                    Directory.Delete(m_Dir, true);
            }
        }
    }
}
