// The engine's part for the second combat set: the prefabs of the gravity field, the hook and the skill areas its
// skills load by name, and the objects of the combat gates that these skills use.
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Layouts
    {
        /// <summary>
        /// Prefabs of the gravity and hook skills: the field's effect (EffectCtr: it lasts 6 s), its mask (a 14-wide
        /// trigger that captures characters), its core (a 3-wide trigger on a kinematic body, so missiles without a
        /// body meet it), the core's blast, a 6-long wave (a skill area on the code's skill-area layer 9), the hook
        /// (an effect), the end of a life connection's line (LighteningScript). Null for other paths.
        /// </summary>
        public static GameObject Combat2Prefab(string path)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            switch (path)
            {
                case "Prefabs/Effects/JN_Gravity_Eff":
                    GameObject effect = new GameObject(name);
                    effect.AddComponent<EffectCtr>().lasttime = 6f;
                    return effect;
                case "Prefabs/Effects/JN_Sling":
                    return new GameObject(name);
                case "Prefabs/Effects/Bone point/Node":
                    GameObject node = new GameObject(name);
                    node.AddComponent<LighteningScript>();
                    return node;
                case "Prefabs/SkillArea/JN_Gravity_Mask":
                    return Area(name, Characters.SkillAreaLayer, new Vector3(0, 1, 0), new Vector3(14, 3, 2));
                case "Prefabs/SkillArea/JN_Gravity_Damage":
                    GameObject core = Area(name, Characters.SkillAreaLayer, new Vector3(0, 1, 0), new Vector3(3, 3, 2));
                    Rigidbody body = core.AddComponent<Rigidbody>();
                    body.isKinematic = true;
                    body.useGravity = false;
                    return core;
                case "Prefabs/SkillArea/JN_Gravity_Blast":
                    return Area(name, Characters.SkillAreaLayer, new Vector3(0, 1, 0), new Vector3(4, 3, 2));
                case "Prefabs/SkillArea/JN_Lachesis_Wave":
                    return Area(name, 9, new Vector3(3, 1, 0), new Vector3(6, 2, 2));
                case "Prefabs/Other/Alpha/Robot_Ball":
                    return RobotBall(name);
            }
            return null;
        }

        /// <summary>
        /// The robot ball's arrival (prefab Prefabs/Other/Alpha/Robot_Ball): RobotCtr, AutoAnimatorCtr, a rigidbody
        /// without gravity, the hidden "light" child, an animator whose clips are played once (the arrival first), placed
        /// where the ball hovers over the player's start in Combat_Field.
        /// </summary>
        static GameObject RobotBall(string name)
        {
            GameObject ball = new GameObject(name);
            ball.transform.position = new Vector3(-0.5f, 1.85f, 0);
            string[] clips = { "Robot_Arrive", "CS_Lachesis1009_01_light_talk", "CS_Lachesis1009_02_run_atk", "CS_Lachesis1009_03_skill" };
            ball.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(name, clips.Select(c => new AnimationClip(c, 1f, false)).ToArray());
            Rigidbody body = ball.AddComponent<Rigidbody>();
            body.useGravity = false;
            ball.AddComponent<AutoAnimatorCtr>();
            ball.AddComponent<RobotCtr>();
            Placeholders.Make("light", ball.transform).SetActive(false);
            return ball;
        }

        static GameObject Area(string name, int layer, Vector3 center, Vector3 size)
        {
            GameObject area = new GameObject(name);
            area.layer = layer;
            Gates.Box(area, center, size, true);
            return area;
        }

        /// <summary>A turret post 3 units above the player's start in Combat_Field (the launcher skill mounts on it).</summary>
        static void Gate_C2_Turret(GameObject go)
        {
            go.transform.position = new Vector3(0, 3, 0);
        }
    }
}
