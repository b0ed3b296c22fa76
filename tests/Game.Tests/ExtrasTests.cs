using Assets.Scripts;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Plot zone and sky box (J26), NPCs using a chair and a bed, and afterimages (J27) in
    /// Silent_Creek, through the gate as the host runs it.
    /// </summary>
    public class ExtrasTests
    {
        [Fact]
        public void PlotZoneFreezesOnTimeoutAndIsRemovedWhenThePlayerEnters()
        {
            using (HostRun run = GateRun.Enter())
            {
                GameObject player = GateRun.Player;
                GateRun.Teleport(run, 40);
                GameObject zone = LMapStatus.GetCurrentGateController().allObjList["SC_PlotZone"];
                Assert.True(zone.activeInHierarchy);
                zone.GetComponent<PlotTrigger>().Timeout(player);
                Assert.False(player.GetComponent<PlayerController>().enabled);
                Assert.True(player.GetComponent<CharCtr>().GetCharStateParams().TimeOut);
                GameObject sitter = LMapStatus.GetCurrentGateController().allObjList["SC_ChairSitter"];
                Assert.False(sitter.GetComponent<AIContorller>().enabled);
                Assert.True(sitter.GetComponent<CharCtr>().GetCharStateParams().TimeOut);

                GateRun.Teleport(run, 44);
                Assert.True(zone == null);
                Assert.Null(GameObject.Find("UI Root"));
                Assert.Empty(EngineLoop.Exceptions);
            }
        }

        [Fact]
        public void SkyBoxTurnsAStepEveryFrame()
        {
            using (HostRun run = GateRun.Enter())
            {
                GateRun.Teleport(run, 48);
                float before = RenderSettings.skybox.GetFloat("_Rotation");
                run.Do("wait 10");
                Assert.Equal(before + 10 * 0.002f, RenderSettings.skybox.GetFloat("_Rotation"), 4);
                LGame.IsStop = true;
                run.Do("wait 10");
                LGame.IsStop = false;
                Assert.Equal(before + 10 * 0.002f, RenderSettings.skybox.GetFloat("_Rotation"), 4);
            }
        }

        [Fact]
        public void NpcWalksToAFreeChairSitsOnItAndStandsUp()
        {
            using (HostRun run = GateRun.Enter())
            {
                GateRun.Teleport(run, 40);
                GateController gate = LMapStatus.GetCurrentGateController();
                ChairObj chair = Assert.Single(gate.GateChairs);
                GameObject sitter = gate.allObjList["SC_ChairSitter"];
                Assert.True(EngineLoop.RunUntil(() => chair.IsBeTaken, 600), "never sat:\n" + string.Join("\n", EngineLoop.Exceptions));
                Assert.InRange(sitter.transform.position.x, 54f, 56f);
                AnimatorStateInfo state = sitter.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
                Assert.True(state.IsName("NPCSitDownBegin") || state.IsName("NPCSitDown"));
                // After its 10 s it stands up (the end state played through) and frees the chair.
                Assert.True(EngineLoop.RunUntil(() => !chair.IsBeTaken, 700), "never stood up");
                Assert.True(sitter.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("NPCSitDownEnd"));
            }
        }

        [Fact]
        public void NpcWalksToAFreeBedLiesOnItAndGetsUp()
        {
            using (HostRun run = GateRun.Enter())
            {
                GateRun.Teleport(run, 70);
                GateController gate = LMapStatus.GetCurrentGateController();
                BedObj bed = Assert.Single(gate.GateBeds);
                GameObject sleeper = gate.allObjList["SC_BedSleeper"];
                Assert.True(EngineLoop.RunUntil(() => bed.IsBeTaken, 600), "never lay down:\n" + string.Join("\n", EngineLoop.Exceptions));
                Assert.InRange(sleeper.transform.position.x, 78f, 80f);
                AnimatorStateInfo state = sleeper.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
                Assert.True(state.IsName("NPCLayDownBegin") || state.IsName("NPCLayDown"));
                // After its 3 s it gets up (the end state played through) and frees the bed.
                Assert.True(EngineLoop.RunUntil(() => !bed.IsBeTaken, 300), "never got up");
                Assert.True(sleeper.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("NPCLayDownEnd"));
            }
        }

        [Fact]
        public void ContinuingIllusionLeavesFadingAfterimagesThatVanish()
        {
            using (HostRun run = GateRun.Enter())
            {
                GameObject player = GateRun.Player;
                player.GetComponent<CharCtr>().ContinuingIllusion(0.2f, 4, 0.5f);
                run.Do("wait 4");
                IllusionCtr[] images = Object.FindObjectsOfType<IllusionCtr>();
                Assert.NotEmpty(images);
                GameObject image = images[0].gameObject;
                Assert.Equal(player.name + "_Illusion", image.name);
                Assert.Null(image.GetComponent<PlayerController>());
                Assert.Null(image.GetComponent<CharCtr>());
                Assert.Equal(10, image.layer);
                Assert.True(image.GetComponent<Rigidbody>().isKinematic);
                Assert.Same(player, GateRun.Player);
                run.Do("wait 60");
                Assert.True(image == null);
                Assert.Empty(Object.FindObjectsOfType<IllusionCtr>());
                Assert.Empty(EngineLoop.Exceptions);
            }
        }
    }
}
