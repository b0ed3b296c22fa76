// Stand-in for the engine's object cloning (engine not available): deep copy of a GameObject hierarchy for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies a hierarchy and its components. Script fields are copied as the engine serializes them (public or
    /// [SerializeField], not readonly, serializable types); stand-in components copy all their fields but [NonSerialized]
    /// ones. References to objects inside the copied hierarchy are remapped to the copies.
    /// </summary>
    internal static class ObjectCopier
    {
        private static readonly Assembly s_Stubs = typeof(Object).Assembly;
        private static readonly HashSet<Type> s_Skip = new HashSet<Type>
        {
            typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour),
            typeof(Transform), typeof(GameObject), typeof(ScriptableObject)
        };
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
        {
            GameObject root = CopyObjects(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            Engine.RefreshTree(root);
            return root;
        }

        private static GameObject CopyObjects(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.m_Name, src.transform.GetType());
            map[src] = dst;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.isStatic = src.isStatic;
            dst.hideFlags = src.hideFlags;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            Transform st = src.transform, dt = dst.transform;
            map[st] = dt;
            dt.SetLocalRaw(st.localPosition, st.localRotation, st.localScale);
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = dst;
                dst.m_Components.Add(n);
                if (!dst.m_IsAsset) Engine.Register(n);
                if (c is Behaviour) ((Behaviour)n).m_Enabled = ((Behaviour)c).m_Enabled;
                map[c] = n;
            }
            foreach (Transform child in st.m_Children)
            {
                Transform ct = CopyObjects(child.m_GameObject, map).transform;
                ct.m_Parent = dt;
                dt.m_Children.Add(ct);
            }
            return dst;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && !s_Skip.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in Fields(t))
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        private static FieldInfo[] Fields(Type t)
        {
            FieldInfo[] fields;
            if (!s_Fields.TryGetValue(t, out fields))
            {
                fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(ShouldCopy).ToArray();
                s_Fields[t] = fields;
            }
            return fields;
        }

        private static bool ShouldCopy(FieldInfo f)
        {
            if (f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (f.DeclaringType.Assembly == s_Stubs) return true;
            if (f.IsInitOnly) return false;
            bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
            return serialized && Serializable(f.FieldType);
        }

        private static bool Serializable(Type t)
        {
            // Any struct passes this check, so a public field of a custom struct without
            // [Serializable] is carried into the clone. Unity serializes only custom structs
            // marked [Serializable] and leaves such a field at its default in the clone.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t) || t.Assembly == s_Stubs) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType)
                return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Delegate) return v is Delegate ? null : v;
            Type t = v.GetType();
            object done;
            if (v is Object) return map.TryGetValue(v, out done) ? done : v;
            if (t.IsValueType) return v;
            // A plain object reached through two fields is copied once, and both copied fields
            // then point at that one copy. Unity's serialization, without SerializeReference,
            // gives each field its own separate instance.
            if (map.TryGetValue(v, out done)) return done;
            if (v is Array)
            {
                var a = (Array)v;
                if (a.Rank != 1) return a.Clone();
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                if (!typeof(Delegate).IsAssignableFrom(t.GetElementType()))
                    for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                if (!typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0]))
                    foreach (object x in (IList)v) n.Add(CopyValue(x, map));
                return n;
            }
            if (v is IDictionary && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                map[v] = n;
                foreach (DictionaryEntry e in (IDictionary)v) n[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return n;
            }
            if (t.Assembly != s_Stubs && !t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace != null && t.Namespace.StartsWith("System"))
            {
                if (!(v is IEnumerable)) return v;
                try
                {
                    object n = Activator.CreateInstance(t, v);
                    map[v] = n;
                    return n;
                }
                catch (Exception) { return v; }
            }
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            map[v] = copy;
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
