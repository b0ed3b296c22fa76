// The engine's part for combat: the state scripts the animator controllers put on the character states, the skill
// states, boss parts, and the skill-area and missile prefabs the skills load by name.
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using UnityEngine;

namespace Host
{
    public static partial class Characters
    {
        /// <summary>Layer of skill areas and missiles (no ground, ladder or trigger layer of the code).</summary>
        public const int SkillAreaLayer = 20;

        /// <summary>Length of a skill state (the placeholder clip length: 60 frames).</summary>
        public const float SkillLength = 1f;

        /// <summary>
        /// The controller's state scripts: AnimatorEventTrigger on every state (frame events, flags), each skill of
        /// the role (or of its related role) a state of its clip name with SkillComboTrigger, SkillAnimatorStateTrigger
        /// and SkillEndTrigger, ClimbEndTrigger on ClimbEnd, DisableTimeCtr on the interrupt states; a CharPartCtr
        /// child (layer 12, trigger box) per ECharPart row of the role.
        /// </summary>
        static partial void Decorate(GameObject template, ERole role)
        {
            Animator animator = template.GetComponent<Animator>();
            string skillRole = LPlayerStatus.GetSkillRelatedRoleName(role.RoleName);
            if (string.IsNullOrEmpty(skillRole))
                skillRole = role.RoleName;
            foreach (ESkills skill in LBase.ListAll<ESkills>().Where(s => s.CharName == skillRole && !string.IsNullOrEmpty(s.ClipName)))
            {
                AddClip(template, skill.ClipName, SkillLength);
                animator.AddBehaviour(ScriptableObject.CreateInstance<SkillComboTrigger>(), skill.ClipName);
                animator.AddBehaviour(ScriptableObject.CreateInstance<SkillAnimatorStateTrigger>(), skill.ClipName);
                animator.AddBehaviour(ScriptableObject.CreateInstance<SkillEndTrigger>(), skill.ClipName);
            }
            animator.AddBehaviour(ScriptableObject.CreateInstance<AnimatorEventTrigger>());
            animator.AddBehaviour(ScriptableObject.CreateInstance<ClimbEndTrigger>(), "ClimbEnd");
            foreach (string state in new[] { "Interupt0", "Interupt1", "CrouchInterupt" })
                animator.AddBehaviour(ScriptableObject.CreateInstance<DisableTimeCtr>(), state);

            foreach (ECharPart part in LBase.ListAll<ECharPart>().Where(p => p.CharID == role.ID))
            {
                Transform bone = string.IsNullOrEmpty(part.BoneNode) ? null : Utility.FindChild(template.transform, part.BoneNode);
                GameObject box = Placeholders.Make(part.PartBox, bone != null ? bone : template.transform);
                box.layer = 12;
                Gates.Box(box, new Vector3(0, BodySize.y / 2, 0), BodySize * 1.2f, true);
                box.AddComponent<CharPartCtr>().CharObj = template;
            }
        }

        /// <summary>
        /// The project's script execution order: AIContorller runs before CharCtr, so in a fight (the NPC not static)
        /// CharCtr's move velocity is set after the AI's stop of a landed NPC, as the game's chase relies on; and
        /// SharedBattleCtr runs before the pages, so the Escape that closes the in-game menu does not open it again.
        /// </summary>
        public static int ExecutionOrder(System.Type type)
        {
            return type == typeof(AIContorller) || type == typeof(SharedBattleCtr) ? -100 : 0;
        }

        /// <summary>A character's death state is held (its object is removed by the game).</summary>
        static partial void Transition(Animator animator, ref bool handled)
        {
            AnimatorStateInfo s = animator.GetCurrentAnimatorStateInfo(0);
            if (s.IsName("Dead") && s.normalizedTime >= 1f)
                handled = true;
        }

        /// <summary>
        /// Skill-area prefabs (Prefabs/SkillArea/&lt;name&gt;): a trigger box at the owner's front (2.5 wide, 2 high), or
        /// around the parent for a name ending in "_Hit" (missile hits); missile prefabs (Prefabs/Missiles/MissileObjs/
        /// &lt;name&gt;): an object with GameObjectBase for the EGameObject row of that ObjectName and a small trigger box (what
        /// GravityDamageCtr meets); UI/MonstersBufferStrip.
        /// Null for other paths.
        /// </summary>
        public static GameObject CombatPrefab(string path)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (path == "UI/MonstersBufferStrip")
                return Layouts.MonstersBufferStrip();
            if (path.StartsWith("Prefabs/SkillArea/"))
            {
                return EngineHost.BuildAsset(() =>
                {
                    GameObject area = new GameObject(name);
                    area.layer = SkillAreaLayer;
                    if (name.EndsWith("_Hit"))
                        Gates.Box(area, Vector3.zero, new Vector3(0.8f, 0.8f, 2f), true);
                    else
                        Gates.Box(area, new Vector3(1.25f, 1f, 0), new Vector3(2.5f, 2f, 2f), true);
                    return area;
                });
            }
            if (path.StartsWith("Prefabs/Missiles/MissileObjs/"))
            {
                EGameObject row = LBase.ListAll<EGameObject>().FirstOrDefault(g => g.ObjectName == name);
                if (row == null)
                    return null;
                return EngineHost.BuildAsset(() =>
                {
                    GameObject missile = new GameObject(name);
                    missile.layer = SkillAreaLayer;
                    missile.transform.position = new Vector3(0.6f, 1f, 0);
                    missile.AddComponent<GameObjectBase>().MissileID = row.ID;
                    Gates.Box(missile, Vector3.zero, new Vector3(0.5f, 0.5f, 1f), true);
                    return missile;
                });
            }
            return null;
        }
    }
}
