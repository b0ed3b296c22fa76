/*
 * Drives story content in the booted host: dramas, tips, story and dialog triggers, character
 * groups, the teach gate, game over, pass and end, guide signs, the debug console and deleting
 * rows from CSV tables. Most tests enter the Story_Hall gate, move the player with Teleport or
 * UseTip, and read the printed show lines and the static LGame flags. xUnit builds a new instance
 * for each test and calls Dispose after it, which clears those flags. SaveSandbox hides the real
 * save table so that saves made during a test can be found and removed. TempTables points table
 * reads and writes at a temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Dramas and stories, guide and teach gate, game over/pass/end, debug console, table editing.</summary>
    public class StoryTests : IDisposable
    {
        /// <summary>The pause, drama, story and stop flags a test may leave set (a drama left open) are cleared after it.</summary>
        public void Dispose()
        {
            // These flags are static, so a drama left open would otherwise keep the next test's
            // game paused.
            LGame.IsPaused = LGame.InDrama = LGame.InStory = LGame.IsStop = LGame.IsUIOpen = false;
            LGame.PauseSender = LGame.CurrentTipsObj = LGame.CurrentTargetObj = null;
            LGame.StoryID = 0;
            // Game over mutes the listener, as the death test checks with 0, so full volume is put
            // back.
            AudioListener.volume = 1f;
        }

        /// <summary>
        /// Tables of the test's own: the assets folder (where tables are read) is a temp folder, and the host, started
        /// again, runs beside it (where DStorage writes), so the repo's tables stay untouched.
        /// </summary>
        sealed class TempTables : IDisposable
        {
            /// <summary>
            /// A GUID in "N" form, 32 hex digits, gives each instance its own folder.
            /// </summary>
            readonly string m_Dir = Path.Combine(Path.GetTempPath(), "story-tables-" + Guid.NewGuid().ToString("N"));
            /// <summary>
            /// Read at construction, before the constructor changes the path, and put back in
            /// Dispose.
            /// </summary>
            readonly string m_SavedAssets = EngineHost.AssetsPath;
            readonly Type[] m_Types;

            public TempTables(params Type[] types)
            {
                // Loads the config table while the assets path still points at the project's
                // assets; the path changes only after this.
                LBase.ListAll<EConfig>().ToList();
                m_Types = types;
                // CreateDirectory also makes every missing parent folder down to
                // Assets/Csv/Resources/csv.
                Directory.CreateDirectory(CsvDir);
                EngineHost.AssetsPath = Path.Combine(m_Dir, "Assets");
                // Drops the listed types' cached rows, so the next reads of them come from the
                // temp folder.
                UnLoad();
            }

            string CsvDir
            {
                get { return Path.Combine(m_Dir, "Assets", "Csv", "Resources", "csv"); }
            }

            public void Write(string table, string text)
            {
                // Overwrites any earlier file for the same table name.
                File.WriteAllText(Path.Combine(CsvDir, table + ".csv"), text);
            }

            public string[] Lines(string table)
            {
                // A file the game rewrote may start with a byte-order mark, which the drama test
                // trims off.
                return File.ReadAllLines(Path.Combine(CsvDir, table + ".csv"));
            }

            /// <summary>Starts the host again and drops the cached tables and indexes, so the next read comes from the files.</summary>
            public void UnLoad()
            {
                // A new GameHost is started on scene "main", with its output discarded to
                // TextWriter.Null.
                new GameHost(TextWriter.Null).Start("main");
                foreach (Type t in m_Types)
                    typeof(DBase).GetMethod("UnLoad").MakeGenericMethod(t).Invoke(null, null);
                // Clears the object indexes as well, so no lookup keeps rows from before the
                // reload.
                LObjectIndex.ClearAll();
            }

            public void Dispose()
            {
                // The path is restored before UnLoad, so the reloads read the project's tables
                // again. The temp folder is then deleted with its contents.
                EngineHost.AssetsPath = m_SavedAssets;
                UnLoad();
                Directory.Delete(m_Dir, true);
            }
        }

        /// <summary>
        /// The save list starts empty; the test's saves are removed and the list put back after. Landed waits (in real
        /// time, as saves are written on a worker thread) for a save in the list that matches.
        /// </summary>
        sealed class SaveSandbox : IDisposable
        {
            /// <summary>
            /// The path ends with a slash, so file names are appended to it directly.
            /// </summary>
            readonly string m_Dir = Application.persistentDataPath + "/PlayerPrefs/";
            readonly byte[] m_Table;

            public SaveSandbox()
            {
                // The existing save table is kept in memory and its file deleted, so GetGameList
                // starts empty.
                if (File.Exists(m_Dir + "GameStatusTable.prefs"))
                {
                    m_Table = File.ReadAllBytes(m_Dir + "GameStatusTable.prefs");
                    File.Delete(m_Dir + "GameStatusTable.prefs");
                }
            }

            public bool Landed(Func<IMGameTable, bool> match)
            {
                // Polls for up to 120 frames at about 16 ms each, roughly two seconds of real
                // time.
                return InRealTime(() => StatusManager.Instance.GetGameList().Any(match), 120);
            }

            public void Dispose()
            {
                // Deletes each listed game's status file. File.Delete does not throw when a file
                // is already gone.
                foreach (IMGameTable game in StatusManager.Instance.GetGameList())
                    File.Delete(m_Dir + game.ID + "_GStatus.prefs");
                File.Delete(m_Dir + "GameStatusTable.prefs");
                // The original table is written back only when one existed at the start.
                if (m_Table != null)
                    File.WriteAllBytes(m_Dir + "GameStatusTable.prefs", m_Table);
            }
        }

        /// <summary>
        /// The IDs of every row of table T, in the order LBase lists them.
        /// </summary>
        static int[] Ids<T>() where T : EBase
        {
            return LBase.ListAll<T>().Select(c => c.ID).ToArray();
        }

        /// <summary>
        /// Runs frames at the real pace (1/60 s each) until the condition holds: the game saves on a worker thread
        /// while the frames go on (a death's save must land before the dead player is let go, as it does in play).
        /// </summary>
        static bool InRealTime(Func<bool> until, int maxFrames)
        {
            return EngineLoop.RunUntil(() =>
            {
                // 16 ms per frame is about 60 frames a second, so a maxFrames of 120 gives the
                // worker thread about two seconds.
                System.Threading.Thread.Sleep(16);
                return until();
            }, maxFrames);
        }

        /// <summary>Lines of the output after the last line holding marker.</summary>
        static string After(HostRun run, string marker)
        {
            string output = run.Output;
            // Ordinal search from the end: with output "a[m]b[m]c" and marker "[m]" the result is
            // "c". No marker gives "".
            int at = output.LastIndexOf(marker, StringComparison.Ordinal);
            return at < 0 ? "" : output.Substring(at + marker.Length);
        }

        /// <summary>A few seconds on, the player stands on StarRiver town's ground, the town current.</summary>
        static void StandsInTheTown(HostRun run)
        {
            run.Do("wait 180");
            Assert.Equal("StarRiver town", LMapStatus.CurrentGateName);
            Vector3 at = GateRun.Player.transform.position;
            // The player must be on the town's floor: x between -150 and -20, and y equal to -0.5
            // at one decimal place.
            Assert.InRange(at.x, -150f, -20f);
            Assert.Equal(-0.5f, at.y, 1);
        }

        static void Teleport(float x)
        {
            // Moves the player directly instead of walking, with y and z set to 0.
            GateRun.Player.transform.position = new Vector3(x, 0, 0);
        }

        /// <summary>Goes to the tip at x and presses the interaction key: the tip's events run.</summary>
        static void UseTip(HostRun run, float x)
        {
            Teleport(x);
            // The 60 frames let the tip register the player before R is pressed.
            run.Do("wait 60", "key R");
        }

        [Fact]
        public void DramaNearItsTriggerTypesItsLinesAndRunsTheChosenItemsEvents()
        {
            using (HostRun run = GateRun.Enter("Story_Hall"))
            {
                // Task 6002 is taken before the teleport, and meeting the drama completes it.
                LPlayerTaskStatus.TaskReceive(LBase.Get<ETask>(6002));
                Teleport(7);
                Assert.True(run.RunUntilShown("[show] SpeakBoxWindow", 10));
                Assert.Equal(IMRoleTaskState.Completed, LPlayerStatus.GetCurrentPlayerStatus().TaskList.Single(t => t.TaskTemplateID == 6002).State);
                Assert.Contains("SpeakBoxWindow/TextSpeakName: Guide", run.Output);
                // An open drama pauses the game and sets InDrama.
                Assert.True(LGame.IsPaused && LGame.InDrama);
                run.Do("wait 5");
                // After 5 frames only "We" has been typed. The first Return completes the line at
                // once, and two more reach the question.
                Assert.Contains("SpeakBoxWindow/TextSpeakContent: We\n", run.Output);
                Text content = AppUI.GetWindow<SpeakBoxWindow>().TextSpeakContent;
                Assert.NotEqual("Welcome, traveller.", content.text);
                run.Do("key Return");
                Assert.Equal("Welcome, traveller.", content.text);
                run.Do("key Return", "key Return");
                Assert.Contains("SpeakBoxWindow/TextSpeakContent: Will you help us?", run.Output);
                // The choices are listed by item ID: 6001 is Yes and 6002 is No.
                Assert.Contains("SelectItems/6001/Text: Yes", run.Output);
                Assert.Contains("SelectItems/6002/Text: No", run.Output);
                // Down past the last of the two choices stays on it; the box's spare row is no choice.
                run.Do("key S", "key S", "key Return");
                // Two S presses leave the second choice selected. Its events bring the gold to
                // 107, and the drama closes with both flags cleared.
                Assert.Equal(107.0, LPlayerStatus.GetCurrentPlayerStatus().Gold);
                Assert.False(AppUI.GetWindow<SpeakBoxWindow>().gameObject.activeSelf);
                Assert.False(LGame.IsPaused || LGame.InDrama);
            }
        }

        [Fact]
        public void DramaWhoseConditionFailsIsNotShown()
        {
            using (HostRun run = GateRun.Enter("Story_Hall"))
            {
                // At x 47 the drama's condition fails, so nothing is shown.
                Teleport(47);
                run.Do("wait 10");
                Assert.DoesNotContain("[show] SpeakBoxWindow", run.Output);
                // The player steps away to 44, gets the gold from the console, and returns to 47,
                // where the drama then shows.
                Teleport(44);
                run.Do("wait 10");
                run.Console("GetGold 100000");
                Teleport(47);
                Assert.True(run.RunUntilShown("[show] SpeakBoxWindow", 60));
                Assert.Contains("TextSpeakContent: Come back when you are rich.", run.Output);
            }
        }

        [Fact]
        public void TipShowsNearItAndInteractingOpensItsDrama()
        {
            using (HostRun run = GateRun.Enter("Story_Hall"))
            {
                Teleport(15);
                // At x 15 the tip shows "Talk". R hides the tip and opens the Guide's drama.
                Assert.True(run.RunUntilShown("TipsBoxWindow/TipsContent: Talk", 10));
                Assert.Contains("[show] TipsBoxWindow", run.Output);
                run.Do("key R");
                Assert.True(run.RunUntilShown("[show] SpeakBoxWindow", 5));
                Assert.False(AppUI.GetWindow<TipsBoxWindow>().gameObject.activeSelf);
                Assert.Contains("TextSpeakName: Guide", run.Output);
            }
        }

        [Fact]
        public void StoryTriggerHoldsTheGameWhileItsStoryRunsOnce()
        {
            using (HostRun run = GateRun.Enter("Story_Hall"))
            {
                Teleport(24);
                // The story at x 24 pauses the game and disables PlayerController while it runs.
                // It ends within 150 frames and its trigger component is removed, so it cannot
                // start again.
                Assert.True(run.RunUntilShown("StoryBoxWindow/LbMsg: Narrator:Hello there", 60));
                Assert.True(LGame.InStory && LGame.IsPaused);
                Assert.False(GateRun.Player.GetComponent<PlayerController>().enabled);
                Assert.True(run.RunUntilShown("StoryBoxWindow/LbMsg: The end", 150));
                Assert.False(LGame.InStory || LGame.IsPaused);
                Assert.Null(LMapStatus.GetCurrentGateController().allObjList["SH_Story"].GetComponent<StoryTrigger>());
            }
        }

        [Fact]
        public void AWalkFromTheTipPassesXThirtyToTheGreeting()
        {
            using (HostRun run = GateRun.Enter("Story_Hall"))
            {
                GameObject player = GateRun.Player;
                GreetingTrigger greeting = LMapStatus.GetCurrentGateController().allObjList["SH_Greeting"].GetComponent<GreetingTrigger>();
                GateRun.Teleport(run, 14);
                GateRun.Walk(KeyCode.D, () => player.transform.position.x > 31.5f, 600);
                run.Do("wait 2");
                // isGreeting is private and is read by reflection. Walking right from x 14 past
                // 31.5 sets it.
                Assert.True((bool)typeof(GreetingTrigger).GetField("isGreeting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(greeting));
            }
        }

        [Fact]
        public void DialogBoxPlaysItsStoryAfterItsDelayAndNotAgainOnTheNextVisit()
        {
            using (HostRun run = GateRun.Enter("Story_Hall"))
            {
                Teleport(40);
                // After 20 frames at the box nothing has shown yet, because the story waits out
                // its delay first.
                run.Do("wait 20");
                Assert.DoesNotContain("A voice from the box", run.Output);
                Assert.True(run.RunUntilShown("StoryBoxWindow/LbMsg: A voice from the box", 60));
                // The dialog's object status is marked dead once played. After the gate is entered
                // again, the trigger component is absent.
                Assert.True(LMapStatus.FindObjectStatus<IMObjectBase>("SH_Dialog", "_DialogBoxstory_6002").IsDead);
                run.Do("wait 120");
                LMapStatus.EnterGate("Story_Hall");
                // The gate change must start within 10 frames and finish within 600 before the
                // objects are checked.
                Assert.True(EngineLoop.RunUntil(() => LMapStatus.InGateChange, 10));
                Assert.True(EngineLoop.RunUntil(() => !LMapStatus.InGateChange, 600));
                Assert.Null(LMapStatus.GetCurrentGateController().allObjList["SH_Dialog"].GetComponent<DialogBoxTrigger>());
            }
        }

        [Fact]
        public void TeachGateLendsAStrongerRoleUntilItsTaskIsDoneThenGoesBackToTheGateItWasEnteredFrom()
        {
            using (HostRun run = GateRun.Enter("Teach01"))
            {
                // BeforeEnterTeach holds the player's own record while a lent role plays, and may
                // take up to 60 frames to be set.
                Assert.True(EngineLoop.RunUntil(() => LTeachGate.Instance.BeforeEnterTeach != null, 60));
                Assert.True(LTeachGate.Instance.InTeach);
                Assert.Equal(2001, LTeachGate.Instance.AfterTeachToGate);
                IMRole own = LTeachGate.Instance.BeforeEnterTeach;
                IMRole lent = LPlayerStatus.GetCurrentPlayerStatus();
                Assert.Equal(0, own.MasteryNum);
                // The lent role has mastery between 900000 and 1000000, skill 3002 on Skill2, task
                // 6001 and an HP lock. The own record is out of the role list meanwhile.
                Assert.InRange(lent.MasteryNum, 900000, 1000000);
                Assert.Contains(lent.SkillCastList, c => c.SkillID == 3002 && c.CommandID == (int)InputCode.Skill2);
                Assert.Equal(6001, lent.TaskList.Single().TaskTemplateID);
                Assert.NotNull(GateRun.Player.GetComponent<CharHPLock>());
                Assert.DoesNotContain(own, StatusManager.Instance.GStatus.RoleStatusList);

                Teleport(7);
                Assert.True(run.RunUntilShown("TipsBoxWindow/TipsContent: Examine", 60));
                // The output length marks where this step starts, so only a Silent_Creek scene
                // line printed after it counts.
                int mark = run.Output.Length;
                run.Do("key R", "wait 1");
                // Examining finishes the task: teach mode ends, TeachGateIndex becomes 1 and the
                // HP lock is removed.
                Assert.False(LTeachGate.Instance.InTeach);
                Assert.Equal(1, StatusManager.Instance.GStatus.TeachGateIndex);
                Assert.Null(GateRun.Player.GetComponent<CharHPLock>());
                // Allows up to 900 frames for the scene to load, the gate change to finish and the
                // pause to clear.
                Assert.True(EngineLoop.RunUntil(() => run.Output.IndexOf("[scene] Silent_Creek", mark) >= 0 && !LMapStatus.InGateChange && !LGame.IsPaused, 900), "not back, or still paused");
                Assert.Equal("Silent_Creek", LMapStatus.CurrentGateName);
                // The own record comes back as the same object, both in the status and on the
                // player's model.
                Assert.Same(own, LPlayerStatus.GetCurrentPlayerStatus());
                Assert.Same(own, GateRun.Player.GetComponent<CharInstanceModel>().RoleStatus);
                Assert.Empty(EngineLoop.Exceptions);
            }
        }

        [Fact]
        public void PlayerDeathShowsTheGameOverPageAndCancelGoesBackToTheTitle()
        {
            using (SaveSandbox saves = new SaveSandbox())
            using (HostRun run = GateRun.Enter("Story_Hall"))
            {
                // From x 61, holding D for 60 frames ends in the player's death.
                Teleport(61);
                run.Do("key D 60");
                // The game-over page is awaited in real time, because the death's save is written
                // on a worker thread.
                Assert.True(InRealTime(() => run.Output.Contains("[show] Page_GameOver"), 300));
                Assert.Contains("Page_GameOver/ArrivalsAddress: Story_Hall(", run.Output);
                Assert.Contains("Page_GameOver/KilledNum: 0", run.Output);
                Assert.Contains("Page_GameOver/CurrentGold: 100", run.Output);
                // The game-over page mutes the listener, and going back to the title restores
                // volume 1.
                Assert.Equal(0f, AudioListener.volume);
                run.Do("wait 5", "key Escape");
                Assert.True(run.RunUntilShown("[scene] main", 10));
                // The title page must show after the game-over page, not only from the earlier
                // boot.
                Assert.Contains("[show] Page_Main", After(run, "[show] Page_GameOver"));
                Assert.False(LGateShare.Instance.IsOpened);
                Assert.Equal(1f, AudioListener.volume);
                // The save written at death names StarRiver town as its map.
                Assert.True(saves.Landed(g => g.MapName == "StarRiver town"));
            }
        }

        [Fact]
        public void RetryAfterGameOverGoesOnFromTheResetRunAtStarRiverTown()
        {
            using (SaveSandbox saves = new SaveSandbox())
            using (HostRun run = GateRun.Enter("Story_Hall"))
            {
                // The game ID is kept to check that the retry goes on with the same game.
                string id = StatusManager.Instance.GStatus.ID;
                StatusManager.Instance.GStatus.GameModel = GameModelType.Story;
                Teleport(61);
                run.Do("key D 60");
                Assert.True(InRealTime(() => run.Output.Contains("[show] Page_GameOver"), 300));
                // In story mode the death save carries this ID, the town and 50 gold. Return
                // retries in StarRiver town with that gold.
                Assert.True(saves.Landed(g => g.ID == id && g.MapName == "StarRiver town" && g.Gold == 50));
                run.Do("key Return");
                Assert.True(run.RunUntilShown("[scene] StarRiver town", 600));
                Assert.True(EngineLoop.RunUntil(() => !LMapStatus.InGateChange && GateRun.Player != null, 600));
                Assert.Equal(id, StatusManager.Instance.GStatus.ID);
                Assert.Equal(50.0, LPlayerStatus.GetCurrentPlayerStatus().Gold);
                StandsInTheTown(run);

                // In roguelike mode, a death from x -131 holding A saves 25 gold. Return then goes
                // on to the battle page in the same town.
                StatusManager.Instance.GStatus.GameModel = GameModelType.Roguelike;
                Teleport(-131);
                run.Do("key A 150");
                // After counts only a game-over page shown since the town loaded, not the first
                // one.
                Assert.True(InRealTime(() => After(run, "[scene] StarRiver town").Contains("[show] Page_GameOver"), 300));
                Assert.True(saves.Landed(g => g.ID == id && g.Gold == 25));
                run.Do("key Return");
                Assert.True(EngineLoop.RunUntil(() => After(run, "[show] Page_GameOver").Contains("[show] Page_BattleUI"), 600));
                Assert.Equal("StarRiver town", LMapStatus.CurrentGateName);
                Assert.Equal(25.0, LPlayerStatus.GetCurrentPlayerStatus().Gold);
            }
        }

        [Fact]
        public void GameEndStartsANewCycleThatBeginsAtStarRiverTown()
        {
            using (SaveSandbox saves = new SaveSandbox())
            using (HostRun run = GateRun.Enter("Story_Hall"))
            {
                IMGame game = StatusManager.Instance.GStatus;
                // A guide sign is set so that the end can be seen clearing it.
                game.GuideAlreadyList.Add("FirstGetSkill");
                UseTip(run, 84);
                Assert.True(run.RunUntilShown("[show] Page_GameEnd", 5));
                // The end page leads to the archive page within 300 frames. The single save has
                // the same ID, WeeklyNum 1 and no map name, ReStart is set, and the guide signs
                // are cleared.
                Assert.True(run.RunUntilShown("[show] Page_Archive", 300));
                IMGameTable saved = StatusManager.Instance.GetGameList().Single();
                Assert.Equal(game.ID, saved.ID);
                Assert.Equal(1, saved.WeeklyNum);
                Assert.True(string.IsNullOrEmpty(saved.MapName));
                Assert.True(game.ReStart);
                Assert.Empty(game.GuideAlreadyList);
                // Return starts the new cycle's startop scene. A second Return goes on to
                // StarRiver town with WeeklyNum still 1.
                run.Do("wait 30", "key Return");
                Assert.True(run.RunUntilShown("[scene] startop", 60));
                run.Do("wait 10", "key Return");
                Assert.True(run.RunUntilShown("[scene] StarRiver town", 600));
                Assert.Equal(1, StatusManager.Instance.GStatus.WeeklyNum);
                Assert.True(EngineLoop.RunUntil(() => !LMapStatus.InGateChange, 600));
                StandsInTheTown(run);
            }
        }

        [Fact]
        public void GamePassGoesBackToTheTitleOnAnyKey()
        {
            using (HostRun run = GateRun.Enter("Story_Hall"))
            {
                UseTip(run, 92);
                Assert.True(run.RunUntilShown("[show] Page_GamePass", 5));
                run.Do("wait 10");
                // 10 frames after the pass page the title has not shown, because it waits for a
                // key; Space then leads to it within 5 frames.
                Assert.DoesNotContain("[show] Page_Main", After(run, "[show] Page_GamePass"));
                run.Do("key Space");
                Assert.True(EngineLoop.RunUntil(() => After(run, "[show] Page_GamePass").Contains("[show] Page_Main"), 5));
            }
        }

        [Fact]
        public void ConsoleRunsTheTypedEventOnEnterAndAnEmptyLineJustClosesIt()
        {
            using (HostRun run = GateRun.Enter("Story_Hall"))
            {
                // F1 opens the console only while P is held, so P is pressed before F1 and
                // released after.
                InputFeed.Press(KeyCode.P);
                run.Do("key F1");
                InputFeed.Release(KeyCode.P);
                Assert.Contains("[show] CommandLineWindow", run.Output);
                // The console stops the game, disables PlayerController and labels objects with
                // TextMesh names such as SH_Drama.
                Assert.True(LGame.IsStop);
                Assert.False(GateRun.Player.GetComponent<PlayerController>().enabled);
                Assert.Contains(UnityEngine.Object.FindObjectsOfType<TextMesh>(), t => t.text == "SH_Drama");
                run.Do("type CommandInput GetGold 100", "key Return");
                // GetGold 100 on top of 100 gives 200. Return closes the console and resumes the
                // game, and the labels are gone one frame later.
                Assert.Equal(200.0, LPlayerStatus.GetCurrentPlayerStatus().Gold);
                Assert.False(AppUI.GetWindow<CommandLineWindow>().gameObject.activeSelf);
                Assert.False(LGame.IsStop);
                Assert.True(GateRun.Player.GetComponent<PlayerController>().enabled);
                run.Do("wait 1");
                Assert.Empty(UnityEngine.Object.FindObjectsOfType<TextMesh>());

                InputFeed.Press(KeyCode.P);
                run.Do("key F1");
                InputFeed.Release(KeyCode.P);
                // Return on an empty line closes the console with no change to the gold.
                run.Do("key Return");
                Assert.False(AppUI.GetWindow<CommandLineWindow>().gameObject.activeSelf);
                Assert.Equal(200.0, LPlayerStatus.GetCurrentPlayerStatus().Gold);
                // An unknown command closes the window as an empty one does, and the game goes on.
                InputFeed.Press(KeyCode.P);
                run.Do("key F1");
                InputFeed.Release(KeyCode.P);
                run.Do("type CommandInput NoSuchEvent 1", "key Return");
                Assert.False(AppUI.GetWindow<CommandLineWindow>().gameObject.activeSelf);
                Assert.False(LGame.IsStop);

                // Experience is a running total: 300 reaches level 2.
                run.Console("AddPlayerExp 300");
                Assert.Equal(300, LPlayerStatus.GetCurrentPlayerStatus().Experience);
                Assert.Equal(2, LPlayerStatus.GetCurrentPlayerStatus().Level);
            }
        }

        [Fact]
        public void TeachPopupShowsItsTitleAndTheNamedPicture()
        {
            using (HostRun run = GateRun.Enter("Story_Hall"))
            {
                // The tip at x 72 opens the popup with title Guide and only the Teach_Jump picture
                // active.
                UseTip(run, 72);
                Assert.Contains("TeachUI/Title: Guide", run.Output);
                Transform content = TeachUI.Instance.ContentGroup;
                Assert.True(content.Find("Teach_Jump").gameObject.activeSelf);
                Assert.False(content.Find("Teach_Move").gameObject.activeSelf);
                // The popup starts at scale 0 and reaches full size within 50 frames. The tip at x
                // 76 closes it.
                Assert.Equal(0f, TeachUI.Instance.transform.localScale.x);
                run.Do("wait 50");
                Assert.Equal(1f, TeachUI.Instance.transform.localScale.x);
                UseTip(run, 76);
                Assert.False(TeachUI.Instance.gameObject.activeSelf);
            }
        }

        [Fact]
        public void GuideSignsAreRecordedOnceOutsideDramasAndSavedWithTheGame()
        {
            using (SaveSandbox saves = new SaveSandbox())
            using (HostRun run = new HostRun("GateLoading", server: false))
            {
                StatusManager.Instance.CreateNewStatus();
                IMGame game = StatusManager.Instance.GStatus;
                // A second Guide call with the same sign records nothing more.
                LGuide.Guide("FirstGetSkill", "");
                LGuide.Guide("FirstGetSkill", "");
                // While InDrama is set, neither Guide nor AddGuide records a sign.
                LGame.InDrama = true;
                LGuide.Guide("InDrama", "");
                LGuide.AddGuide("InDrama", "");
                LGame.InDrama = false;
                // With NotNeedGuide set, Guide records nothing but AddGuide still does.
                game.NotNeedGuide = true;
                LGuide.Guide("GuidesOff", "");
                LGuide.AddGuide("Added", "");
                Assert.Equal(new[] { "FirstGetSkill", "Added" }, game.GuideAlreadyList);
                Assert.False(LGuide.IsGuide("GuidesOff"));

                // The player reference is cleared and a bare object named
                // LPlayerStatus.CurrentPlayer is made at the origin, for MeetGuide to use.
                LPlayerStatus.player = null;
                new GameObject(LPlayerStatus.CurrentPlayer);
                GameObject box = new GameObject("box");
                box.transform.position = new Vector3(2.9f, 1.9f, 0);
                // With guides off, a box at (2.9, 1.9) returns false yet records PullBox. With
                // guides on, PullBox2 returns true.
                Assert.False(LGuide.MeetGuide(box, "PullBox", ""));
                Assert.True(LGuide.IsGuide("PullBox"));
                game.NotNeedGuide = false;
                Assert.True(LGuide.MeetGuide(box, "PullBox2", ""));
                box.transform.position = new Vector3(3, 0, 0);
                // At (3, 0) MeetGuide returns false, and the reloaded list shows FarBox was never
                // recorded.
                Assert.False(LGuide.MeetGuide(box, "FarBox", ""));

                // The status is saved, replaced by a new one and loaded back by ID, and the signs
                // come back in the order they were recorded.
                StatusManager.Instance.SaveAllStatus(new IMGameTable { ID = game.ID });
                StatusManager.Instance.CreateNewStatus();
                StatusManager.Instance.LoadAllStatus(game.ID);
                Assert.Equal(new[] { "FirstGetSkill", "Added", "PullBox", "PullBox2" }, StatusManager.Instance.GStatus.GuideAlreadyList);
                // The player reference is cleared again, as it was before the bare object was
                // made.
                LPlayerStatus.player = null;
            }
        }

        [Fact]
        public void StoryAfterMoveBeginsWhenTheWalkerArrives()
        {
            using (HostRun run = GateRun.Enter("Story_Hall"))
            {
                GameObject guide = GameObject.Find("SH_Guide");
                // The tip at x -2.5 sets the guide walking. 20 frames later it is between x -7 and
                // -4.2, and no story has started yet.
                UseTip(run, -2.5f);
                run.Do("wait 20");
                Assert.InRange(guide.transform.position.x, -7f, -4.2f);
                Assert.False(LGame.InStory);
                // The story starts once the guide has walked past x -7.5.
                Assert.True(run.RunUntilShown("StoryBoxWindow/LbMsg: A voice from the box", 120));
                Assert.True(guide.transform.position.x < -7.5f);
            }
        }

        [Fact]
        public void CharacterGroupRepeatsItsEventsWhileThePlayerIsNearAndStartsOverAfterLeaving()
        {
            using (HostRun run = GateRun.Enter("Story_Hall"))
            {
                // Counts the output lines that equal the story box's show line exactly.
                Func<int> said = () => run.Output.Split('\n').Count(l => l == "[show] StoryBoxWindow");
                Teleport(55);
                // The first event at x 55 shows within 200 frames. 140 frames later it has still
                // shown once, and 20 more frames bring the second.
                Assert.True(run.RunUntilShown("StoryBoxWindow/LbMsg: Stranger:Psst, over here", 200));
                Assert.Equal(1, said());
                run.Do("wait 140");
                Assert.Equal(1, said());
                run.Do("wait 20");
                Assert.Equal(2, said());
                run.Do("wait 100");
                // Leaving to x 45 for 30 frames resets the group. Back at 55, the count is still 2
                // after 25 frames and reaches 3 after 10 more.
                Teleport(45);
                run.Do("wait 30");
                Teleport(55);
                run.Do("wait 25");
                Assert.Equal(2, said());
                run.Do("wait 10");
                Assert.Equal(3, said());
            }
        }

        [Fact]
        public void StoryEventsRunFrameByFrameAndTheClosingOnesAtTheEnd()
        {
            using (HostRun run = GateRun.Enter("Story_Hall"))
            {
                UseTip(run, 100);
                Assert.True(run.RunUntilShown("StoryBoxWindow/LbMsg: Narrator:Hello there", 5));
                Assert.True(run.RunUntilShown("StoryBoxWindow/LbMsg: The end", 130));
                Assert.Equal(2, run.Output.Split('\n').Count(l => l.StartsWith("[show] StoryBoxWindow")));
                run.Do("wait 120");
                // 120 frames after the end, the window is closed and the EventsObj object is gone.
                Assert.False(AppUI.GetWindow<StoryBoxWindow>().gameObject.activeSelf);
                Assert.Null(GameObject.Find("EventsObj"));
            }
        }

        [Fact]
        public void TestSceneLoadsAllTablesTwiceAndLogsBothTimes()
        {
            List<string> logs = new List<string>();
            // The callback records each log message's text. It is removed in finally, so later
            // tests do not add to this list.
            Application.LogCallback log = (c, s, t) => logs.Add(c);
            Application.logMessageReceived += log;
            try
            {
                using (HostRun run = new HostRun("GateLoading", server: false))
                {
                    // Adding the test component loads all tables twice, and each load logs its
                    // total.
                    new GameObject("test").AddComponent<test>();
                    run.Do("wait 1");
                    Assert.Equal(2, logs.Count(l => l.StartsWith("LoadAllDataToCache total:")));
                }
            }
            finally
            {
                Application.logMessageReceived -= log;
            }
        }

        [Fact]
        public void DeletedDramaTakesItsItemsEventsAndConditionsAndIsReadBack()
        {
            using (TempTables t = new TempTables(typeof(EDrama), typeof(EDramaItem), typeof(EGateGameEvent), typeof(EGateGameCondition)))
            {
                // The second drama's content is a quoted CSV field: "a, ""b""" reads back as a,
                // "b", with the comma kept and the doubled quotes made single.
                t.Write("Drama", "ID,TalkNickName,Content,NextID,NotEndDrama\n1,a,hello,2,false\n2,b,\"a, \"\"b\"\"\",0,true\n");
                t.Write("DramaItem", "ID,DramaID,Content\n10,1,yes\n11,1,no\n12,2,ok\n");
                // Event 20 belongs to drama 1 and 21 to its item 10, while 22 belongs to drama 2.
                t.Write("GateGameEvent", "ID,IndexID,Type,OwnerID,EventName\n20,1,Drama,1,GamePause\n21,1,DramaItem,10,GamePause\n22,1,Drama,2,GamePause\n");
                // Condition 30 belongs to drama 1 and 31 to its item 11.
                t.Write("GateGameCondition", "ID,Type,OwnerID,SystemVariable\n30,Drama,1,None\n31,DramaItem,11,None\n");

                // Deleting drama 1 removes it from the cache at once and rewrites the table files.
                LDrama.DeleteDaramsObj(LBase.Get<EDrama>(1));

                Assert.Null(LBase.Get<EDrama>(1));
                // The rewritten header lists every drama column, TalkMan and TalkName among them,
                // after any byte-order mark.
                Assert.Equal("ID,TalkMan,TalkNickName,TalkName,Content,NextID,NotEndDrama", t.Lines("Drama")[0].TrimStart('\uFEFF'));
                // After the reload only drama 2, item 12 and event 22 remain, and no condition.
                // The items, events and conditions of the drama and of its items all went with it.
                t.UnLoad();
                Assert.Equal(new[] { 2 }, Ids<EDrama>());
                Assert.Equal("a, \"b\"", LBase.Get<EDrama>(2).Content);
                Assert.True(LBase.Get<EDrama>(2).NotEndDrama);
                Assert.Equal(new[] { 12 }, Ids<EDramaItem>());
                Assert.Equal(new[] { 22 }, Ids<EGateGameEvent>());
                Assert.Empty(Ids<EGateGameCondition>());
            }
        }

        [Fact]
        public void DeletedRoleTakesItsSkillsAndEventsAlong()
        {
            using (TempTables t = new TempTables(typeof(ERole), typeof(ESkills), typeof(EModelEvents), typeof(ERoleSkillCast), typeof(EGameEvent), typeof(EGameCondition)))
            {
                t.Write("Role", "ID,RoleName\n1,Hero\n2,Other\n");
                // Skill 40 is Hero's and names model events 50 and 51 in a quoted list. Skill 41
                // is Other's, with event 52.
                t.Write("Skills", "ID,CharName,EventID\n40,Hero,\"50,51\"\n41,Other,52\n");
                t.Write("ModelEvents", "ID,FunctionName\n50,a\n51,b\n52,c\n");
                t.Write("RoleSkillCast", "ID,RoleName\n60,Hero\n61,Other\n");
                t.Write("GameEvent", "ID,IndexID,Type,OwnerID,EventName\n70,1,Role,1,GamePause\n71,1,Role,2,GamePause\n");
                t.Write("GameCondition", "ID,Type,OwnerID,SystemVariable\n80,Role,1,None\n");

                // Together the three calls remove role 1, its skills and their model events, its
                // skill cast, and its event and condition.
                LRole.DeleteRole(1);
                LEventsAndConditons.DeleteEvents(ModelType.Role, 1);
                LEventsAndConditons.DeleteConditons(ModelType.Role, 1);

                // The rewritten role header has no FightAttribute column.
                Assert.DoesNotContain("FightAttribute", t.Lines("Role")[0]);
                // After the reload only Other's rows remain: role 2 with skill 41, model event 52,
                // skill cast 61 and event 71, and no condition.
                t.UnLoad();
                Assert.Equal(new[] { 2 }, Ids<ERole>());
                Assert.Equal("Other", LBase.Get<ERole>(2).RoleName);
                Assert.Equal(new[] { 41 }, Ids<ESkills>());
                Assert.Equal(new[] { 52 }, Ids<EModelEvents>());
                Assert.Equal(new[] { 61 }, Ids<ERoleSkillCast>());
                Assert.Equal(new[] { 71 }, Ids<EGameEvent>());
                Assert.Empty(Ids<EGameCondition>());
            }
        }
    }
}
