/*
 * Tests that enter a gate through a HostRun, move the player there by teleporting, and check four
 * things: the plot zone's freeze and removal, the sky box's rotation per frame, NPCs using a chair
 * or a bed, and the copy skill's afterimages. Each test holds its run in a using block, so
 * disposing the run resets the engine loop before the next test. The chair and bed tests share
 * NpcUsesItAndGetsUp. They pass it a function that picks the one piece of furniture out of the
 * gate and returns a probe telling whether that piece is in use.
 */
using Assets.Scripts;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Plot zone and sky box, NPCs using a chair and a bed, and afterimages in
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
                // The zone object is kept so that, after the player enters it, the same reference
                // can be checked for destruction.
                GameObject zone = LMapStatus.GetCurrentGateController().allObjList["SC_PlotZone"];
                Assert.True(zone.activeInHierarchy);
                // A timeout freezes more than the player: the chair sitter's AI controller is
                // disabled and its TimeOut flag is set too.
                zone.GetComponent<PlotTrigger>().Timeout(player);
                Assert.False(player.GetComponent<PlayerController>().enabled);
                Assert.True(player.GetComponent<CharCtr>().GetCharStateParams().TimeOut);
                GameObject sitter = LMapStatus.GetCurrentGateController().allObjList["SC_ChairSitter"];
                Assert.False(sitter.GetComponent<AIContorller>().enabled);
                Assert.True(sitter.GetComponent<CharCtr>().GetCharStateParams().TimeOut);

                GateRun.Teleport(run, 44);
                // Unity's overloaded == reports a destroyed object as null while the C# reference
                // still exists, so this is checked with == and not with Assert.Null.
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
                // Ten frames at 0.002 each add 0.02, so a rotation of 0 becomes 0.02, compared to
                // 4 decimal places.
                Assert.Equal(before + 10 * 0.002f, RenderSettings.skybox.GetFloat("_Rotation"), 4);
                // While LGame.IsStop is set, the ten frames must add nothing. The flag is cleared
                // before the assert so the run goes on normally.
                LGame.IsStop = true;
                run.Do("wait 10");
                LGame.IsStop = false;
                Assert.Equal(before + 10 * 0.002f, RenderSettings.skybox.GetFloat("_Rotation"), 4);
            }
        }

        /// <summary>
        /// From x from, the gate's NPC walks to the single piece of furniture (taken tells whether it is in use), uses it
        /// near atX (motion's begin or loop state), then plays motion's end state and frees it within usedFrames.
        /// </summary>
        static void NpcUsesItAndGetsUp(float from, System.Func<GateController, System.Func<bool>> furniture, string npcName, float atX, string motion, int usedFrames)
        {
            using (HostRun run = GateRun.Enter())
            {
                GateRun.Teleport(run, from);
                GateController gate = LMapStatus.GetCurrentGateController();
                // The delegate runs once. Its Assert.Single fails the test unless the gate holds
                // exactly one such piece, and the probe it returns is polled each frame.
                System.Func<bool> taken = furniture(gate);
                Animator npc = gate.allObjList[npcName].GetComponent<Animator>();
                // The NPC gets up to 600 frames to reach the furniture and take it. The failure
                // message lists the script exceptions seen so far.
                Assert.True(EngineLoop.RunUntil(taken, 600), "never used:\n" + string.Join("\n", EngineLoop.Exceptions));
                // A tolerance of 1 either side: for the chair (atX 55), any x from 54 to 56
                // passes.
                Assert.InRange(npc.transform.position.x, atX - 1f, atX + 1f);
                AnimatorStateInfo state = npc.GetCurrentAnimatorStateInfo(0);
                Assert.True(state.IsName(motion + "Begin") || state.IsName(motion));
                // usedFrames bounds the time in use after the furniture is taken. The callers pass
                // 700 frames for the chair and 300 frames for the bed.
                Assert.True(EngineLoop.RunUntil(() => !taken(), usedFrames), "never got up");
                Assert.True(npc.GetCurrentAnimatorStateInfo(0).IsName(motion + "End"));
            }
        }

        [Fact]
        public void NpcWalksToAFreeChairSitsOnItAndStandsUp()
        {
            // It sits for 10 s.
            NpcUsesItAndGetsUp(40, gate => { ChairObj chair = Assert.Single(gate.GateChairs); return () => chair.IsBeTaken; }, "SC_ChairSitter", 55, "NPCSitDown", 700);
        }

        [Fact]
        public void NpcWalksToAFreeBedLiesOnItAndGetsUp()
        {
            // It lies for 3 s.
            NpcUsesItAndGetsUp(70, gate => { BedObj bed = Assert.Single(gate.GateBeds); return () => bed.IsBeTaken; }, "SC_BedSleeper", 79, "NPCLayDown", 300);
        }

        [Fact]
        public void TheCopySkillLeavesFadingAfterimagesThatVanish()
        {
            using (HostRun run = GateRun.Enter())
            {
                GameObject player = GateRun.Player;
                // Her copy skill (3506) also leaves afterimages (its Illusion event).
                Combat2Tests.Cast(run, 3506);
                // The array is assigned inside the predicate, so the afterimages found on the
                // frame that succeeds are the ones inspected below.
                IllusionCtr[] images = null;
                Assert.True(EngineLoop.RunUntil(() => (images = Object.FindObjectsOfType<IllusionCtr>()).Length > 0, 60), "no afterimage");
                GameObject image = images[0].gameObject;
                Assert.Equal(player.name + "_Illusion", image.name);
                // The afterimage is named after the player but carries neither PlayerController
                // nor CharCtr, and its Rigidbody is kinematic.
                Assert.Null(image.GetComponent<PlayerController>());
                Assert.Null(image.GetComponent<CharCtr>());
                Assert.Equal(10, image.layer);
                Assert.True(image.GetComponent<Rigidbody>().isKinematic);
                // GateRun.Player must still be the same object, so the afterimage has not taken
                // the player's place.
                Assert.Same(player, GateRun.Player);
                run.Do("wait 60");
                // Within 60 frames the afterimage is destroyed; as with the plot zone, only
                // Unity's == sees it as null.
                Assert.True(image == null);
                Assert.Empty(Object.FindObjectsOfType<IllusionCtr>());
                Assert.Empty(EngineLoop.Exceptions);
            }
        }
    }
}
