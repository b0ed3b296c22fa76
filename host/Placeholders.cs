// The engine's part: builds placeholder objects in place of the scenes' and prefabs' art and layout.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds placeholder GameObjects with the game's components. A serialized reference that a placeholder leaves
    /// unset gets a blank child object of that type (the scene's art, blank).
    /// </summary>
    public static class Placeholders
    {
        static Assembly s_Game;

        /// <summary>The game's assembly (types are looked up by name so the host builds whatever the game holds).</summary>
        public static Assembly Game
        {
            get { return s_Game ?? (s_Game = Assembly.Load("Game")); }
        }

        public static Type GameType(string name)
        {
            return Game.GetType(name) ?? typeof(GameObject).Assembly.GetType(name);
        }

        /// <summary>
        /// A new object under parent holding the named components; unset references get blank children. Objects under
        /// a UI object (one with a RectTransform) are UI objects too.
        /// </summary>
        public static GameObject Make(string name, Transform parent, params string[] components)
        {
            GameObject go = parent is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            foreach (string typeName in components)
            {
                Type t = GameType(typeName);
                if (t == null)
                {
                    Debug.LogWarning("host: no component type " + typeName);
                    continue;
                }
                Fill(go.GetComponent(t) ?? go.AddComponent(t), 2);
            }
            return go;
        }

        /// <summary>Gives every unset serialized Component/GameObject reference of c a blank child of that type.</summary>
        public static void Fill(Component c, int depth)
        {
            if (c == null || depth < 0)
                return;
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    object value = f.GetValue(c);
                    if (value is UnityEngine.Object && (UnityEngine.Object)value)
                        continue;
                    if (f.FieldType == typeof(GameObject))
                        f.SetValue(c, Child(c.transform, f.Name).gameObject);
                    else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                    {
                        Transform child = Child(c.transform, f.Name);
                        Component made = f.FieldType == typeof(Transform) ? child : (child.GetComponent(f.FieldType) ?? child.gameObject.AddComponent(f.FieldType));
                        if (made != child)
                            Fill(made, depth - 1);
                        f.SetValue(c, made);
                    }
                }
            }
        }

        static Transform Child(Transform parent, string name)
        {
            Transform found = parent.Find(name);
            if (found != null)
                return found;
            GameObject go = parent is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        /// <summary>A new UI root object (it has a RectTransform) holding the named components.</summary>
        public static GameObject MakeUI(string name, params string[] components)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            foreach (string typeName in components)
                Fill(go.AddComponent(GameType(typeName)), 2);
            return go;
        }

        /// <summary>The object at a path ("Root/Child/...") or, failing that, the first live object with that name.</summary>
        public static GameObject Find(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go != null)
                return go;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
        }

        /// <summary>The object's path from its root, as the host prints it.</summary>
        public static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }
    }
}
