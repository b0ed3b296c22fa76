// The engine's part: character prefabs (model, animator controller, colliders) built in place of the art.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Character templates for a gate's CharResourcePool: an inactive object named after the role (layer 8) with an
    /// Animator (a controller listing the states the code plays), a Rigidbody, a BoxCollider 1 wide and 2 high with
    /// its bottom at the object's position, and the trigger children the code finds (LandingTrigger1, the wall, head
    /// and climb triggers (ClimbTrigger1 at the head, ClimbTrigger2 at the feet), ClimbTarget, EnvironmentAware for weather zones; weapon children for the player). Decorate(template, role) runs last (other host files).
    /// </summary>
    public static partial class Characters
    {
        /// <summary>Body size of every character: the box's bottom is at the object's position.</summary>
        public static readonly Vector3 BodySize = new Vector3(1f, 2f, 1f);

        /// <summary>Looping states (all others play once: placeholder length 1 s, jumps and landings shorter).</summary>
        static readonly string[] s_Loops = { "StandBy", "NPCStandBy", "StandByWalk", "Run", "NPCRun", "Walk", "NPCWalk", "Sprint", "Float", "Climbing", "HoldEdge", "PushPara", "PushBox", "PullBox", "BoundFloat" };

        static readonly Dictionary<string, float> s_Lengths = new Dictionary<string, float>
        {
            { "Jump1", 0.3f }, { "Jump2", 0.3f }, { "Jump3", 0.3f }, { "Jump4", 0.3f }, { "Landing1", 0.2f }, { "Landing2", 0.2f },
            { "RunStop", 0.2f }, { "RunTurn", 0.2f }, { "RunTurn02", 0.2f }, { "ClimbEnd", 0.3f },
        };

        /// <summary>States played once, named by the code (movement, hits, warps, death).</summary>
        static readonly string[] s_Once =
        {
            "Jump1", "Jump2", "Jump3", "Jump4", "Landing1", "Landing2", "RunStop", "RunTurn", "RunTurn02", "JumpFromWall", "JumpCrushWall",
            "Climb", "ClimbDown", "ClimbEnd", "Born", "Coma", "CrouchInterupt", "Dead", "Dead2", "FloatInterupt", "FloatKnockdown",
            "FloatKnockdownEnd", "BoundFloats", "Getup", "Getup2", "Hprestore_start", "Hprestore_now", "Hprestore_End", "Interupt0", "Interupt1",
            "Knockback0", "Knockback1", "KnockbackEnd0", "KnockbackEnd1", "Knockdown", "Resurrection", "SendBack", "Transmit_out",
            "Ukemi", "Walk_out", "Warp_in", "Warp_out",
        };

        /// <summary>Builds the role's template under parent (inactive, as pool sources are).</summary>
        public static GameObject Build(ERole role, Transform parent)
        {
            GameObject go = new GameObject(role.RoleName);
            go.SetActive(false);
            go.transform.SetParent(parent, false);
            go.layer = (int)LayerType.Player;
            go.tag = role.Type == CharType.Player ? "Player" : "NPC";

            Animator animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController(role.RoleName, Clips().ToArray()) { Transitions = Transitions };

            Rigidbody body = go.AddComponent<Rigidbody>();
            body.mass = 1f;
            body.useGravity = false;
            body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
            Gates.Box(go, new Vector3(0, BodySize.y / 2, 0), BodySize);

            GameObject landing = Placeholders.Make("LandingTrigger1", go.transform, "LandingTriggerCtr");
            landing.layer = go.layer;
            Gates.Box(landing, Vector3.zero, new Vector3(0.8f, 0.1f, 0.8f), true);
            GameObject wall = Placeholders.Make("TouchWallTrigger", go.transform, "TouchWallTriggerCtr");
            wall.layer = go.layer;
            Gates.Box(wall, new Vector3(0.55f, 1f, 0), new Vector3(0.1f, 1.2f, 0.8f), true);
            GameObject head = Placeholders.Make("HeadTrigger", go.transform, "CharHeadTriggerCtr");
            head.layer = go.layer;
            Gates.Box(head, new Vector3(0, BodySize.y + 0.05f, 0), new Vector3(0.8f, 0.1f, 0.8f), true);
            for (int i = 1; i <= 2; i++)
            {
                GameObject climb = Placeholders.Make("ClimbTrigger" + i, go.transform, "ClimbTriggerCtr");
                climb.layer = go.layer;
                // 1.4 wide: they reach past the wall trigger (0.6 out), so a ladder that stops the walk is within both.
                Gates.Box(climb, new Vector3(0, i == 1 ? 1.7f : 0.3f, 0), new Vector3(1.4f, 0.4f, 0.6f), true);
            }
            // Where the climb off a ladder's top ends (ClimbEnd puts the character there): over the edge, a step ahead.
            Placeholders.Make("ClimbTarget", go.transform).transform.localPosition = new Vector3(1.5f, 1.6f, 0);
            GameObject aware = Placeholders.Make("EnvironmentAware", go.transform);
            aware.tag = "EnvironmentAware";
            aware.layer = go.layer;
            Gates.Box(aware, new Vector3(0, 1f, 0), new Vector3(0.5f, 0.5f, 0.5f), true);
            Placeholders.Make("Bip001 Spine2", go.transform).transform.localPosition = new Vector3(0, 1.2f, 0);
            if (role.Type == CharType.Player)
            {
                Placeholders.Make("weapon_knife_01", go.transform);
                Placeholders.Make("Point038", Placeholders.Make("Point033", go.transform).transform);
                Placeholders.Make(role.RoleName + "_weapon_GP01", go.transform);
                Layouts.PlayerOutfits(go, role.RoleName);
            }
            Decorate(go, role);
            return go;
        }

        /// <summary>Clips of the placeholder controller; the first (StandBy) is the default state.</summary>
        static List<AnimationClip> Clips()
        {
            List<AnimationClip> clips = s_Loops.Select(n => new AnimationClip(n, 1f, true)).ToList();
            float length;
            clips.AddRange(s_Once.Select(n => new AnimationClip(n, s_Lengths.TryGetValue(n, out length) ? length : Animator.PlaceholderClipLength)));
            return clips;
        }

        /// <summary>Adds a state to the template's controller (e.g. a skill clip) unless it is listed.</summary>
        public static void AddClip(GameObject template, string name, float length, bool loop = false)
        {
            RuntimeAnimatorController controller = template.GetComponent<Animator>().runtimeAnimatorController;
            if (controller.animationClips.Any(c => c.name == name))
                return;
            controller.animationClips = controller.animationClips.Concat(new[] { new AnimationClip(name, length, loop) }).ToArray();
        }

        /// <summary>Last step of a template's build, for other host files (e.g. animator state behaviours).</summary>
        static partial void Decorate(GameObject template, ERole role);

        /// <summary>A transition rule of another host file, tried before the movement rules; set handled to skip them.</summary>
        static partial void Transition(Animator animator, ref bool handled);

        /// <summary>
        /// The controller's transitions as the movement code expects them (parameters set in CharCtr.LateUpdate):
        /// Climbing → Climbing, then ClimbEnd (off a ladder's top, StandBy when it ends) or StandBy; PushPara (at a move
        /// box) → PushBox/PullBox while that bool is set, else PushPara, and StandBy when it ends; Float (in the air) →
        /// Float after a jump or the birth (Born); Float off → Landing1; an NPC's NPCState ending in "End" → that state
        /// from its loop (e.g. NPCSitDown → NPCSitDownEnd), held while NPCState stays; HPRestore → Hprestore_start from
        /// standing, then Hprestore_now and Hprestore_End as each ends; Moving 1/2 →
        /// Run/Walk from standing; Moving 0 → StandBy from Run/Walk; a finished state played once → StandBy.
        /// </summary>
        public static void Transitions(Animator a)
        {
            bool handled = false;
            Transition(a, ref handled);
            if (handled)
                return;
            AnimatorStateInfo s = a.GetCurrentAnimatorStateInfo(0);
            bool ended = !s.loop && s.normalizedTime >= 1f;
            bool standing = s.IsName("StandBy") || s.IsName("NPCStandBy") || s.IsName("Run") || s.IsName("Walk") || s.IsName("Landing1");
            bool jumping = s.IsName("Jump1") || s.IsName("Jump2") || s.IsName("Jump3") || s.IsName("Jump4") || s.IsName("JumpFromWall");
            string npc = ((Assets.Scripts.Model.Logic.NPCAnimatorState)a.GetInteger("NPCState")).ToString();
            if (npc.EndsWith("End") && (s.IsName(npc) || s.IsName(npc.Substring(0, npc.Length - 3))))
            {
                if (!s.IsName(npc))
                    a.Play(npc, 0, 0f);
                return;
            }
            if (a.GetInteger("Climbing") > 0)
            {
                if (!s.IsName("Climbing"))
                    a.Play("Climbing", 0, 0f);
                return;
            }
            if (s.IsName("Climbing"))
            {
                a.Play(a.GetInteger("ClimbEnd") == 1 ? "ClimbEnd" : "StandBy", 0, 0f);
                return;
            }
            if (s.IsName("ClimbEnd") && ended)
            {
                a.Play("StandBy", 0, 0f);
                return;
            }
            if (a.GetInteger("PushPara") > 0)
            {
                string box = a.GetBool("PushBox") ? "PushBox" : a.GetBool("PullBox") ? "PullBox" : "PushPara";
                if (!s.IsName(box))
                    a.Play(box, 0, 0f);
                return;
            }
            if (s.IsName("PushPara") || s.IsName("PushBox") || s.IsName("PullBox"))
            {
                a.Play("StandBy", 0, 0f);
                return;
            }
            if (a.GetInteger("Float") > 0)
            {
                if (((jumping || s.IsName("Born")) && ended) || standing)
                    a.Play("Float", 0, 0f);
                return;
            }
            if (s.IsName("Float"))
            {
                a.Play("Landing1", 0, 0f);
                return;
            }
            if (a.GetBool("HPRestore") && standing)
            {
                a.Play("Hprestore_start", 0, 0f);
                return;
            }
            if (ended && (s.IsName("Hprestore_start") || s.IsName("Hprestore_now")))
            {
                a.Play(s.IsName("Hprestore_start") ? "Hprestore_now" : "Hprestore_End", 0, 0f);
                return;
            }
            int moving = a.GetInteger("Moving");
            if (moving > 0 && (standing || ended) && !jumping)
            {
                string run = moving == 2 ? "Walk" : "Run";
                if (!s.IsName(run))
                    a.Play(run, 0, 0f);
                return;
            }
            if (moving == 0 && (s.IsName("Run") || s.IsName("Walk")))
            {
                a.Play("StandBy", 0, 0f);
                return;
            }
            if (ended)
                a.Play("StandBy", 0, 0f);
        }
    }
}
