// The engine's part: gate scenes built from the tables (EGate, EGateObject, ERole) in place of the level scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds a gate scene by its EGate.Name: a root "&lt;name&gt;_Root" holding Art, ActiveGameObjects, the resource
    /// pools (CharResourcePool with one template per role of the gate), and the object named after the gate with
    /// GateController, GateAreaTrigger, a MapBlockCtr area and one child per EGateObject row of the gate. Positions,
    /// colliders and scene-placed scripts come from the layout hooks (Layouts.Gate_&lt;name&gt;, see Layouts.Gate.cs).
    /// </summary>
    public static class Gates
    {
        /// <summary>Ground layers of LandingTriggerCtr (0, 13, 24); drop-through platforms are layer 16.</summary>
        public const int GroundLayer = 0, PlatformLayer = (int)LayerType.Platform, LadderLayer = (int)LayerType.Ladder, TriggerLayer = (int)GameLayer.LayerEvent;

        /// <summary>The gate row of that name, or null.</summary>
        public static EGate Find(string name)
        {
            return LBase.ListAll<EGate>().FirstOrDefault(g => g.Name == name);
        }

        /// <summary>Builds the gate's root objects; false when no gate row has that name.</summary>
        public static bool Build(string name)
        {
            EGate gate = Find(name);
            if (gate == null)
                return false;
            GameObject root = new GameObject(name + "_Root");
            Placeholders.Make("Art", root.transform);
            Placeholders.Make("ActiveGameObjects", root.transform);
            GameObject pool = Placeholders.Make("CharResourcePool", root.transform);
            foreach (string role in RolesOf(gate))
            {
                ERole entity = LObjectIndex.GetRoleByRoleName(role);
                if (entity == null)
                {
                    Debug.LogWarning("host: no role " + role + " for gate " + name);
                    continue;
                }
                Characters.Build(entity, pool.transform);
            }
            foreach (string poolName in new[] { "EffectResourcePool", "MissilesResourcePool", "MissilesAreaResourcePool", "AudioResourcePool" })
                Placeholders.Make(poolName, root.transform);

            GameObject gateObj = new GameObject(name);
            gateObj.transform.SetParent(root.transform, false);
            GameObject area = Placeholders.Make("GateAreaTrigger", gateObj.transform);
            Box(area, new Vector3(0, -250, 0), new Vector3(4000, 10, 10), true).gameObject.layer = TriggerLayer;
            foreach (EGateObject row in LObjectIndex.ListGateObjByGateID(gate.ID))
            {
                if (gateObj.transform.Find(row.Name) == null)
                    Placeholders.Make(row.Name, gateObj.transform);
            }
            gateObj.AddComponent<GateController>();
            Apply("Gate_" + name, gateObj);
            foreach (EGateObject row in LObjectIndex.ListGateObjByGateID(gate.ID).OrderBy(o => o.Type != GateObjectType.PlayerBorn))
                Apply("Gate_" + row.Name, gateObj.transform.Find(row.Name).gameObject);
            return true;
        }

        /// <summary>Role names with a template in the gate: the PlayerBorn roles and those the game lists for the gate.</summary>
        public static List<string> RolesOf(EGate gate)
        {
            List<string> roles = LObjectIndex.ListGateObjByGateID(gate.ID).Where(o => o.Type == GateObjectType.PlayerBorn).Select(o => o.Paramet1).ToList();
            roles.AddRange(LMapStatus.ListRoleList(gate.ID));
            return roles.Where(r => !string.IsNullOrEmpty(r)).Distinct().ToList();
        }

        /// <summary>Calls Layouts.&lt;hook&gt;(GameObject) when it exists (hook name: the object's name, other characters → '_').</summary>
        static void Apply(string hook, GameObject go)
        {
            string method = new string(hook.Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray());
            MethodInfo m = typeof(Layouts).GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { typeof(GameObject) }, null);
            if (m != null)
                m.Invoke(null, new object[] { go });
        }

        /// <summary>Prefabs of the gates' minimap (ScenesPrefabs/MapMaskBlock, MapLogo/&lt;mark&gt; with a SpriteRenderer): blank objects.</summary>
        public static bool IsPrefab(string path)
        {
            return path == "ScenesPrefabs/MapMaskBlock" || path.StartsWith("MapLogo/");
        }

        public static GameObject Prefab(string path)
        {
            GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            if (path.StartsWith("MapLogo/"))
                go.AddComponent<SpriteRenderer>();
            return go;
        }

        /// <summary>
        /// Untyped loads of sound clips (SoundClips*/...: the gate music, scene sounds) give a blank AudioClip, those of
        /// materials (Materials/..., DynamicArtRes/...) a blank Material.
        /// </summary>
        public static UnityEngine.Object Asset(string path, Type type)
        {
            if (type == typeof(UnityEngine.Object) && path.StartsWith("SoundClips"))
                return AudioClip.Create(path.Substring(path.LastIndexOf('/') + 1), 44100, 1, 44100, false);
            if (type == typeof(UnityEngine.Object) && path == "DynamicArtRes/testmm")
                return Layouts.IllusionMaterial();
            if (type == typeof(UnityEngine.Object) && (path.StartsWith("Materials/") || path.StartsWith("DynamicArtRes/")))
                return new Material { name = path.Substring(path.LastIndexOf('/') + 1) };
            return null;
        }

        /// <summary>Adds (or reuses) a BoxCollider with that local center and size.</summary>
        public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
        {
            BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>
        /// A solid box under parent (ground, wall, platform, ladder): a unit BoxCollider scaled to size, as the scenes'
        /// cubes are (the code reads box tops and widths from the transform's scale); its position is the box's center.
        /// </summary>
        public static GameObject Solid(string name, Transform parent, Vector3 position, Vector3 size, int layer = GroundLayer)
        {
            GameObject go = Placeholders.Make(name, parent);
            go.transform.position = position;
            Vector3 outer = parent != null ? parent.lossyScale : Vector3.one;
            go.transform.localScale = new Vector3(size.x / outer.x, size.y / outer.y, size.z / outer.z);
            go.layer = layer;
            Box(go, Vector3.zero, Vector3.one);
            return go;
        }

        /// <summary>Places a gate object at position with a trigger box of that size (layer 21, the trigger layer).</summary>
        public static GameObject Trigger(GameObject go, Vector3 position, Vector3 size)
        {
            go.transform.position = position;
            go.layer = TriggerLayer;
            Box(go, Vector3.zero, size, true);
            return go;
        }
    }
}
