/*
 * Starts the host at the launch, logo or loading scene and checks what reaches the screen and the
 * request server. It covers invite-code refusal and the network error, the boot to the title with
 * its login report, logged errors sent to the server, language lookup, the check-code page and the
 * loading window on a slow answer. Where server: false is passed, no request server runs;
 * otherwise run.Server.Lines holds the requests it received.
 */
using System.Net;
using System.Net.Sockets;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start: invite-code screen, boot to the title, language tables, telemetry, check-code page.</summary>
    public class StartTests
    {
        [Fact]
        public void InviteCodeIsRequiredAndRefused()
        {
            using (HostRun run = new HostRun("Launch"))
            {
                // An empty field gives the error at once.
                run.Do("click BtnCheck");
                Assert.Contains("LaunchScene/ErrMsg: 请输入邀请码！", run.Output);
                run.Do("type IptYQCode ABC123", "click BtnCheck");
                Assert.True(run.RunUntilShown("邀请码不正确!"));
                // The server sees a check request whose code parameter is encoded, not as typed.
                Assert.Contains(run.Server.Lines, l => l.StartsWith("SerialNumber/Check code=QUJDMTIz"));
                // 120 frames later the logo scene has still not loaded, so a refused code stops
                // the launch there.
                run.Do("wait 120");
                Assert.DoesNotContain("[scene] Logo_fh", run.Output);
            }
        }

        [Fact]
        public void InviteCodeWithoutServerIsANetworkError()
        {
            using (HostRun run = new HostRun("Launch", server: false))
            {
                run.Do("type IptYQCode ABC123", "click BtnCheck");
                // With no server, the same code ends in the network-error message instead of the
                // refusal.
                Assert.True(run.RunUntilShown("网络错误，请检查网络!"));
            }
        }

        [Fact]
        public void LogoScenesBootToTheTitlePageAndLogIn()
        {
            using (HostRun run = new HostRun("Logo_fh"))
            {
                // The logo scenes get 900 frames to reach the title, passing Logo_ug and
                // Page_Logo, with no engine exceptions on the way.
                Assert.True(run.RunUntilShown("[show] Page_Main", 900));
                Assert.Contains("[scene] Logo_ug", run.Output);
                Assert.Contains("[show] Page_Logo", run.Output);
                Assert.Empty(EngineLoop.Exceptions);
                // The first request the server saw reports the login operation.
                Assert.True(run.RunUntilServerSaw("OperationalInfo/Operating user=") && run.Server.Lines[0].Contains("operating=login"));
            }
        }

        [Fact]
        public void LoggedErrorIsSentToTheServer()
        {
            using (HostRun run = new HostRun("GateLoading"))
            {
                // A logged error goes to the server as an error operation, with its message as the
                // target.
                Debug.LogError("test failure");
                Assert.True(run.RunUntilServerSaw("operating=error target=test failure"));
            }
        }

        [Fact]
        public void LanguageTagGivesTheCurrentLanguagesTextOrItself()
        {
            using (HostRun run = new HostRun("GateLoading", server: false))
            {
                // Language is a global setting. The same tag reads differently in en and zh_CN,
                // and a tag missing from the tables comes back as itself.
                Lemon.SingletonBase<Lemon.GameSettingManager>.Instance.GameSetting.Language = "en";
                string en = LLanguageInfo.GetValue("ui_60");
                Lemon.SingletonBase<Lemon.GameSettingManager>.Instance.GameSetting.Language = "zh_CN";
                Assert.NotEqual(en, LLanguageInfo.GetValue("ui_60"));
                Assert.Equal("no_such_tag", LLanguageInfo.GetValue("no_such_tag"));
                Assert.Contains("en", LLanguageInfo.ListAllLanguage());
            }
        }

        [Fact]
        public void CheckCodeIsRefusedWithTheHint()
        {
            using (HostRun run = new HostRun("GateLoading"))
            {
                run.Do("wait 30");
                // Waits 30 frames for the boot, then shows the check-code page directly.
                AppUI.GetWindow<PagesWindow>().ShowPage("Page_CheckCode");
                Lemon.SingletonBase<Lemon.GameSettingManager>.Instance.GameSetting.Language = "en";
                // An empty code shows hint ui_59 in the current language. XYZ is then sent as par0
                // and refused with ui_60.
                run.Do("click ButtonEnter");
                Assert.Contains(LLanguageInfo.GetValue("ui_59"), run.Output);
                run.Do("type TextCode XYZ", "click ButtonEnter");
                Assert.True(run.RunUntilShown("LbMsg: " + LLanguageInfo.GetValue("ui_60")));
                Assert.Contains(run.Server.Lines, l => l.StartsWith("App/Check par0=XYZ"));
            }
        }
    
        [Fact]
        public void SlowAnswerShowsTheLoadingWindow()
        {
            // Port 0 lets the system choose a free port. The listener queues connections but never
            // answers them, so the request stays pending.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                using (HostRun run = new HostRun("GateLoading", server: false))
                {
                    run.Do("wait 30");
                    // The service URL is pointed at the silent listener after the 30-frame boot.
                    AppUI.Instance.ServiceUrl = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/";
                    AppUI.GetWindow<PagesWindow>().ShowPage("Page_CheckCode");
                    run.Do("type TextCode XYZ", "click ButtonEnter");
                    Assert.True(run.RunUntilShown("[show] DataLoadingWindow", 120));
                }
            }
            finally
            {
                // Stopped in finally, so the port is released even when an assert throws.
                silent.Stop();
            }
        }
    }
}
