// Stand-in for UnityEngine's coroutine and yield-instruction types (engine not available): stepped by EngineLoop each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of the engine's yield instructions.</summary>
    public class YieldInstruction { }

    /// <summary>Resumes a coroutine after the given scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>Resumes a coroutine at the end of the frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Resumes a coroutine after the next fixed step.</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A yield instruction that waits while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    /// <summary>A running coroutine (what StartCoroutine returns; can be yielded to wait for it).</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string MethodName;
        internal bool Done;
        internal object Wait;
        internal int Frame;
        internal double Until;
        internal Coroutine() { }
    }

    /// <summary>An operation finishing later (scene loads, resource loads); yield it to wait.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;
        /// <summary>
        /// No member here can subscribe to this, unlike Unity's public completed event, so Complete
        /// never has a listener to call.
        /// </summary>
        private Action<AsyncOperation> m_Completed;

        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_IsDone ? 1f : m_Progress; } }
        /// <summary>
        /// This is only a stored flag here. In Unity, setting it to false holds a scene load at 0.9
        /// progress and keeps isDone false until it is set back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>Marks the operation done and raises completed.</summary>
        internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            m_Progress = 1f;
            var c = m_Completed;
            m_Completed = null;
            if (c != null) c(this);
        }
    }

    /// <summary>Result of Resources.LoadAsync.</summary>
    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }

    /// <summary>Runs coroutines and Invoke calls for EngineLoop.</summary>
    internal static class Scheduler
    {
        internal enum Phase { Update, Fixed, EndOfFrame }

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Name;
            public double Due;
            public float Repeat;
            public bool Cancelled;
        }

        private static readonly List<Coroutine> s_Routines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

        internal static void Clear()
        {
            s_Routines.Clear();
            s_Invokes.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
            s_Routines.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            while (!co.Done)
            {
                bool more;
                try { more = co.Routine.MoveNext(); }
                catch (Exception e) { Engine.Report(e); more = false; }
                if (!more || co.Done)
                {
                    co.Done = true;
                    return;
                }
                object y = co.Routine.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    Coroutine child = Start(co.Owner, (IEnumerator)y, null);
                    if (child.Done) continue;
                    y = child;
                }
                co.Wait = y;
                co.Frame = Time.frameCount;
                if (y is WaitForSeconds) co.Until = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
                return;
            }
        }

        private static bool Ready(Coroutine co, Phase phase)
        {
            object w = co.Wait;
            if (w is Coroutine) return ((Coroutine)w).Done;
            if (w is WaitForFixedUpdate) return phase == Phase.Fixed;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (phase != Phase.Update) return false;
            if (w is WaitForSeconds) return Time.frameCount > co.Frame && Time.s_Time >= co.Until - 1e-7;
            if (w is CustomYieldInstruction)
            {
                try { return !((CustomYieldInstruction)w).keepWaiting; }
                catch (Exception e) { Engine.Report(e); co.Done = true; return false; }
            }
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return Time.frameCount > co.Frame;
        }

        internal static void Tick(Phase phase)
        {
            if (s_Routines.Count == 0) return;
            foreach (Coroutine co in s_Routines.ToArray())
            {
                if (co.Done) continue;
                if (co.Owner.m_Destroyed || co.Owner.m_GameObject == null || !co.Owner.m_GameObject.activeInHierarchy)
                    co.Done = true;
                else if (Ready(co, phase))
                    Advance(co);
            }
            s_Routines.RemoveAll(c => c.Done);
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Routines)
                if (co.Owner == (object)owner && match(co)) co.Done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Name = name, Due = Time.s_Time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (e.Owner == (object)owner && (name == null || e.Name == name)) e.Cancelled = true;
        }

        internal static void TickInvokes()
        {
            if (s_Invokes.Count == 0) return;
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.Cancelled) continue;
                if (e.Owner.m_Destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (Time.s_Time < e.Due - 1e-7) continue;
                if (e.Repeat > 0) e.Due += e.Repeat;
                else e.Cancelled = true;
                var m = Engine.FindMethod(e.Owner.GetType(), e.Name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Name + " couldn't be called.");
                else Engine.Call(e.Owner, m, null, true);
            }
            s_Invokes.RemoveAll(e => e.Cancelled);
        }
    }
}
