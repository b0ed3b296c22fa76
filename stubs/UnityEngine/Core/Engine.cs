// Stand-in for the engine's object bookkeeping (engine not available): registry, lifecycle messages, destroy, reflection calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>Internal state shared by the core stand-in: live objects, Awake/OnEnable/OnDisable/OnDestroy, message lookup.</summary>
    internal static class Engine
    {
        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<Component> s_Components = new List<Component>();
        private static readonly List<Component> s_Pending = new List<Component>();
        private static readonly List<KeyValuePair<Object, double>> s_Destroy = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        private static readonly HashSet<Type> s_CoreTypes = new HashSet<Type>
        {
            typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject)
        };
        private static int s_Suspend;
        internal static int s_AssetMode;

        internal static bool AssetMode { get { return s_AssetMode > 0; } }

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static void Register(Component c) { s_Components.Add(c); }

        internal static GameObject[] LiveObjects() { return s_Objects.Where(g => !g.m_Destroyed).ToArray(); }

        internal static Component[] LiveComponents() { return s_Components.Where(c => !c.m_Destroyed).ToArray(); }

        internal static void Clear()
        {
            foreach (GameObject g in s_Objects) g.m_Destroyed = true;
            foreach (Component c in s_Components) c.m_Destroyed = true;
            s_Objects.Clear();
            s_Components.Clear();
            s_Pending.Clear();
            s_Destroy.Clear();
            s_Suspend = 0;
            s_AssetMode = 0;
        }

        internal static void Compact()
        {
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Components.RemoveAll(c => c.m_Destroyed);
        }

        // ---- lifecycle ----

        /// <summary>Holds Awake/OnEnable until Resume (a scene or an Instantiate copy is built whole first).</summary>
        internal static void Suspend() { s_Suspend++; }

        internal static void Resume()
        {
            if (--s_Suspend > 0) return;
            s_Suspend = 0;
            while (s_Pending.Count > 0)
            {
                Component[] batch = s_Pending.ToArray();
                s_Pending.Clear();
                foreach (Component c in batch)
                {
                    c.m_Pending = false;
                    Refresh(c);
                }
            }
        }

        /// <summary>Brings a component's Awake/OnEnable/OnDisable state in line with its object's activity and enabled flag.</summary>
        internal static void Refresh(Component c)
        {
            GameObject go = c.m_GameObject;
            if (c.m_Destroyed || c.m_Dying || go == null || go.m_IsAsset || go.m_Destroyed || go.m_Dying) return;
            if (s_Suspend > 0)
            {
                if (!c.m_Pending) { c.m_Pending = true; s_Pending.Add(c); }
                return;
            }
            if (!go.activeInHierarchy)
            {
                if (c.m_EnabledState)
                {
                    c.m_EnabledState = false;
                    Message(c, "OnDisable");
                }
                if (c is MonoBehaviour) Scheduler.Stop((MonoBehaviour)c, co => true);
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Message(c, "Awake");
                if (c.m_Destroyed || !go.activeInHierarchy) return;
            }
            bool want = !(c is Behaviour) || ((Behaviour)c).m_Enabled;
            if (want && !c.m_EnabledState)
            {
                c.m_EnabledState = true;
                c.m_EnabledPass = EngineLoop.s_Pass;
                Message(c, "OnEnable");
            }
            else if (!want && c.m_EnabledState)
            {
                c.m_EnabledState = false;
                Message(c, "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (GameObject g in go.Tree(true).ToArray())
                foreach (Component c in g.m_Components.ToArray())
                    Refresh(c);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t) { s_Destroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t)); }

        internal static void ProcessDestroys()
        {
            for (int round = 0; round < 10 && s_Destroy.Count > 0; round++)
            {
                var due = s_Destroy.Where(p => p.Value <= Time.s_Time + 1e-7).ToArray();
                if (due.Length == 0) break;
                s_Destroy.RemoveAll(p => p.Value <= Time.s_Time + 1e-7);
                foreach (var p in due) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject) DestroyTree((GameObject)obj);
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (obj is Component) DestroyComponent((Component)obj);
            else
            {
                var m = FindMethod(obj.GetType(), "OnDestroy", 0);
                if (m != null && obj is ScriptableObject) Call(obj, m, null, false);
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            if (go.m_Dying) return;
            GameObject[] tree = go.Tree(true).ToArray();
            foreach (GameObject g in tree)
            {
                g.m_Dying = true;
                foreach (Component c in g.m_Components) c.m_Dying = true;
            }
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                    if (c.m_EnabledState && !c.m_Destroyed)
                    {
                        c.m_EnabledState = false;
                        Message(c, "OnDisable");
                    }
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                    if (c.m_Awoken && !c.m_Destroyed) Message(c, "OnDestroy");
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
            }
            Transform t = go.transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            t.m_Parent = null;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_Dying) return;
            c.m_Dying = true;
            if (c.m_EnabledState)
            {
                c.m_EnabledState = false;
                Message(c, "OnDisable");
            }
            if (c.m_Awoken) Message(c, "OnDestroy");
            c.m_Destroyed = true;
            if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
        }

        // ---- reflection ----

        /// <summary>An instance method by name (any access, base classes too) with the given parameter count (-1 = any).</summary>
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && !s_CoreTypes.Contains(t) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition
                        && (paramCount < 0 || m.GetParameters().Length == paramCount));
            s_Methods[key] = found;
            return found;
        }

        /// <summary>Sends a lifecycle message to a MonoBehaviour if it defines it.</summary>
        internal static void Message(Component c, string name)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo m = FindMethod(c.GetType(), name, 0);
            // Any message whose result is an IEnumerator is started as a coroutine when the object
            // is active, and that includes Awake, OnEnable, OnDisable and OnDestroy. Unity runs
            // Start and some other messages as coroutines, but documents Awake and OnEnable as
            // unable to act as one.
            if (m != null) Call(c, m, null, true);
        }

        /// <summary>Invokes script code; exceptions are logged like the engine does. An IEnumerator result may start a coroutine.</summary>
        internal static object Call(object target, MethodInfo m, object[] args, bool startCoroutine)
        {
            try
            {
                object r = m.Invoke(target, args);
                MonoBehaviour mb = target as MonoBehaviour;
                if (startCoroutine && r is System.Collections.IEnumerator && mb != null && mb.m_GameObject != null
                    && mb.m_GameObject.activeInHierarchy)
                    Scheduler.Start(mb, (System.Collections.IEnumerator)r, m.Name);
                return r;
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Report(e);
            }
            return null;
        }

        internal static void Report(Exception e)
        {
            EngineLoop.Exceptions.Add(e);
            Debug.LogException(e);
            if (EngineLoop.RethrowExceptions) ExceptionDispatchInfo.Capture(e).Throw();
        }

        internal static void SendMessage(GameObject[] targets, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in targets)
                foreach (Component c in go.m_Components.ToArray())
                {
                    // Components are skipped only when they are not MonoBehaviours or are
                    // destroyed, so an inactive object still receives the message here. Unity also
                    // calls disabled behaviours, but sends no message to an object that is
                    // inactive.
                    if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                    Type t = c.GetType();
                    MethodInfo m = value != null ? FindMethod(t, name, 1) ?? FindMethod(t, name, 0)
                        : FindMethod(t, name, 0) ?? FindMethod(t, name, 1);
                    if (m == null) continue;
                    received = true;
                    object[] args = null;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1) args = new[] { Convert(value, ps[0].ParameterType) };
                    Call(c, m, args, true);
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        private static object Convert(object value, Type to)
        {
            if (value == null) return to.IsValueType ? Activator.CreateInstance(to) : null;
            if (to.IsInstanceOfType(value)) return value;
            try { return System.Convert.ChangeType(value, to); }
            catch (Exception) { return value; }
        }

        /// <summary>A type by simple or full name, from the stand-ins first, then every loaded assembly.</summary>
        internal static Type FindType(string name)
        {
            Type found;
            if (s_Types.TryGetValue(name, out found)) return found;
            foreach (Assembly a in new[] { typeof(Object).Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies()))
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                found = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name);
                if (found != null) break;
            }
            if (found != null) s_Types[name] = found;
            return found;
        }
    }
}
