// Stand-in for UnityEngine's Object (engine not available): identity, name, null-after-destroy, Instantiate as a deep copy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Base of every engine object; a destroyed object compares equal to null.</summary>
    public class Object
    {
        private static int s_NextId;
        private int m_InstanceID = ++s_NextId;
        internal string m_Name = "";
        internal bool m_Destroyed, m_Dying;

        public HideFlags hideFlags { get; set; }

        /// <summary>True once the object has been destroyed (what == null checks).</summary>
        internal bool IsDestroyed { get { return m_Destroyed; } }

        internal virtual Object NameHolder { get { return this; } }

        public string name
        {
            get { return NameHolder.m_Name; }
            set { NameHolder.m_Name = value; }
        }

        public int GetInstanceID() { return m_InstanceID; }

        internal void NewInstanceID() { m_InstanceID = ++s_NextId; }

        public override int GetHashCode() { return m_InstanceID; }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (ReferenceEquals(o, null) && other != null) return false;
            return this == o;
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        // ---- Instantiate ----

        public static Object Instantiate(Object original) { return Clone(original, null, false, null, null); }

        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null, null); }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, true, position, rotation);
        }

        private static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (source == null && original is Component) source = ((Component)original).gameObject;
            if (source == null)
            {
                // Any object that is neither a GameObject nor a component is cloned here by a
                // shallow MemberwiseClone. Its lists and arrays stay shared with the original, and
                // its non-serialized fields keep the original's values. Unity instead copies the
                // serialized data, so a cloned ScriptableObject gets its own lists and arrays.
                Object copy = (Object)original.MemberwiseClone();
                copy.NewInstanceID();
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Engine.Suspend();
            try
            {
                root = ObjectCopier.CopyHierarchy(source, map);
                root.m_Name = source.m_Name + "(Clone)";
                Transform t = root.transform, st = source.transform;
                if (position.HasValue)
                {
                    if (parent != null) t.SetParent(parent, false);
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (parent == null || worldStays)
                {
                    t.SetLocalRaw(st.position, st.rotation, st.lossyScale);
                    if (parent != null) t.SetParent(parent, true);
                }
                else
                {
                    t.SetParent(parent, false);
                }
            }
            finally
            {
                Engine.Resume();
            }
            return original is GameObject ? root : (Object)map[original];
        }

        // ---- Destroy ----

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (IsAssetObject(obj))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            if (IsAssetObject(obj) && !allowDestroyingAssets)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            Engine.DestroyNow(obj);
        }

        private static bool IsAssetObject(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
            return go != null && go.IsAsset;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (IsNull(go) || go.IsAsset) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.SetSceneRecursive(SceneManagement.SceneManager.DontDestroyScene);
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<object>();
            foreach (GameObject go in GameObject.AllLive())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            Array result = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
    }
}
