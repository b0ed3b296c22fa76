// Stand-in for UnityEngine's GameObject (engine not available): components, active flags, tags, find, messages, scene membership.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>An object in a scene: a Transform plus components.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal SceneData m_Scene;
        internal bool m_IsAsset;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, typeof(Transform)) { }

        public GameObject(string name, params Type[] components) : this(name, typeof(Transform))
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, Type transformType)
        {
            m_Name = name;
            m_IsAsset = Engine.AssetMode;
            if (!m_IsAsset) m_Scene = SceneManager.CreationScene;
            Transform t = (Transform)Activator.CreateInstance(transformType, true);
            t.m_GameObject = this;
            m_Components.Add(t);
            if (!m_IsAsset) Engine.Register(this);
        }

        /// <summary>A prefab/asset object: in no scene, never awakened or updated.</summary>
        internal bool IsAsset { get { return m_IsAsset; } }

        /// <summary>Every live GameObject (all scenes, active or not), in creation order.</summary>
        internal static IEnumerable<GameObject> AllLive() { return Engine.LiveObjects(); }

        public Transform transform { get { return (Transform)m_Components[0]; } }

        public GameObject gameObject { get { return this; } }

        public Scene scene { get { return new Scene(m_Scene); } }

        /// <summary>
        /// Any string is stored as the tag, and null becomes "Untagged". Unity throws when the tag
        /// is not defined in the project's tag list.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }

        /// <summary>
        /// Any number is stored. Unity accepts only layers 0 to 31 and logs an error for anything
        /// else.
        /// </summary>
        public int layer { get; set; }

        public bool isStatic { get; set; }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return !m_Destroyed;
            }
        }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            if (!m_IsAsset && !m_Destroyed) Engine.RefreshTree(this);
        }

        internal void SetSceneRecursive(SceneData scene)
        {
            m_Scene = scene;
            foreach (Transform c in transform.m_Children) c.m_GameObject.SetSceneRecursive(scene);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            Component c = AddComponentRaw(componentType);
            Engine.Refresh(c);
            return c;
        }

        /// <summary>Creates and attaches a component (and its RequireComponent types) without lifecycle messages.</summary>
        internal Component AddComponentRaw(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                Transform old = transform;
                if (type == old.GetType() || !old.GetType().IsAssignableFrom(type)) return old;
                Transform t = (Transform)Activator.CreateInstance(type, true);
                t.m_GameObject = this;
                t.TakeOver(old);
                m_Components[0] = t;
                old.m_Destroyed = true;
                return t;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && !r.IsAbstract && r != type && GetComponent(r) == null) AddComponent(r);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (!m_IsAsset) Engine.Register(c);
            return c;
        }

        private IEnumerable<Component> Live(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type) { return Live(type).FirstOrDefault(); }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }

        public T[] GetComponents<T>() { return Live(typeof(T)).Cast<T>().ToArray(); }

        /// <summary>This object and its descendants, depth first (with self, this object whatever its state).</summary>
        internal IEnumerable<GameObject> Tree(bool includeInactive, bool self = false)
        {
            if (!includeInactive && !activeInHierarchy && !self) yield break;
            yield return this;
            foreach (Transform c in transform.m_Children.ToArray())
                foreach (GameObject g in c.m_GameObject.Tree(includeInactive))
                    yield return g;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return Tree(includeInactive).SelectMany(g => g.Live(type)).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Tree(includeInactive, true).SelectMany(g => g.Live(typeof(T))).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return Tree(includeInactive, true).SelectMany(g => g.Live(type)).ToArray();
        }

        // ---- messages ----

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Engine.SendMessage(new[] { this }, methodName, value, options);
        }

        // ---- static find ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in AllLive())
            {
                if (go.m_Name != parts[0] || !go.activeInHierarchy) continue;
                if (rooted && go.transform.m_Parent != null) continue;
                if (parts.Length == 1) return go;
                Transform t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null here, and an empty array in the method below.
            // Unity throws for such a tag in both.
            return AllLive().FirstOrDefault(g => g.m_Tag == tag && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return AllLive().Where(g => g.m_Tag == tag && g.activeInHierarchy).ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Cylinder, Plane and Quad all get a BoxCollider here. Unity gives a cylinder a
            // CapsuleCollider and a plane or quad a MeshCollider. No mesh is assigned, and a
            // component whose type is not found is left out.
            string collider = type == PrimitiveType.Sphere ? "SphereCollider"
                : type == PrimitiveType.Capsule ? "CapsuleCollider" : "BoxCollider";
            foreach (string n in new[] { "MeshFilter", "MeshRenderer", collider })
            {
                Type t = Engine.FindType(n);
                if (t != null && !t.IsAbstract) go.AddComponent(t);
            }
            return go;
        }
    }
}
