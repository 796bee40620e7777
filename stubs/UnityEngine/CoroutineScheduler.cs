// Part of the Unity engine stand-in (internal, not Unity API): runs coroutines and Invoke calls for the
// player loop. A coroutine runs to its first yield at StartCoroutine; then null (or any other value)
// resumes next frame after Update, WaitForSeconds when scaled time is reached, WaitForFixedUpdate after
// the next fixed step, WaitForEndOfFrame at the end of the frame, a nested IEnumerator (also
// CustomYieldInstruction) runs in place, a Coroutine is waited for, an AsyncOperation until done.
// Coroutines stop when their object is deactivated or destroyed, not when the script is disabled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class CoroutineScheduler
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();
        private static int s_FixedPass;
        private static int s_EndOfFramePass;

        internal static void Reset()
        {
            foreach (Coroutine c in s_Running) c.m_Stopped = c.m_Done = true;
            s_Running.Clear();
            s_FixedPass = 0;
            s_EndOfFramePass = 0;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.IsAlive || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            s_Running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_Running.ToArray())
                if (c.m_Owner == (object)owner && c.m_Routine == routine) Kill(c);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == (object)owner) Kill(routine);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in s_Running.ToArray())
                if (c.m_Owner == (object)owner && c.m_MethodName == methodName) Kill(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Running.ToArray())
                if (c.m_Owner == (object)owner) Kill(c);
        }

        /// <summary>A stopped coroutine ends; coroutines waiting for it keep waiting (as in Unity).</summary>
        private static void Kill(Coroutine c)
        {
            c.m_Stopped = true;
            c.m_Done = true;
            s_Running.Remove(c);
        }

        private static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_Running.Remove(c);
            foreach (Coroutine w in c.m_Waiters.ToArray())
            {
                if (w.m_Done || w.m_WaitingOn != c) continue;
                w.m_WaitingOn = null;
                w.m_Wait = Coroutine.Wait.None;
                Step(w);
            }
            c.m_Waiters.Clear();
        }

        /// <summary>Advances the coroutine until it yields something to wait for, or ends.</summary>
        private static void Step(Coroutine c)
        {
            c.m_Wait = Coroutine.Wait.None;
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e, c.m_Owner);
                    Finish(c);
                    return;
                }
                if (c.m_Done) return;
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                c.m_YieldFrame = Time.s_FrameCount;
                switch (y)
                {
                    case WaitForSeconds w:
                        c.m_Wait = Coroutine.Wait.Seconds;
                        c.m_ResumeAt = Time.Now + w.m_Seconds;
                        return;
                    case WaitForFixedUpdate _:
                        c.m_Wait = Coroutine.Wait.FixedUpdate;
                        c.m_YieldPass = s_FixedPass;
                        return;
                    case WaitForEndOfFrame _:
                        c.m_Wait = Coroutine.Wait.EndOfFrame;
                        c.m_YieldPass = s_EndOfFramePass;
                        return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        c.m_Wait = Coroutine.Wait.Coroutine;
                        c.m_WaitingOn = other;
                        other.m_Waiters.Add(c);
                        return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        c.m_Wait = Coroutine.Wait.Async;
                        c.m_WaitingOp = op;
                        return;
                    case IEnumerator nested:
                        c.m_Stack.Push(nested);
                        continue;
                    default:
                        c.m_Wait = Coroutine.Wait.NextFrame;
                        return;
                }
            }
        }

        /// <summary>After Update: coroutines waiting a frame, for seconds, or for an async operation.</summary>
        internal static void RunFrame()
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Done) continue;
                switch (c.m_Wait)
                {
                    case Coroutine.Wait.NextFrame:
                        if (Time.s_FrameCount > c.m_YieldFrame) Step(c);
                        break;
                    case Coroutine.Wait.Seconds:
                        if (Time.s_FrameCount > c.m_YieldFrame && Time.Now >= c.m_ResumeAt) Step(c);
                        break;
                    case Coroutine.Wait.Async:
                        if (c.m_WaitingOp.isDone) Step(c);
                        break;
                }
            }
        }

        /// <summary>After each fixed step's FixedUpdate calls.</summary>
        internal static void RunFixed()
        {
            s_FixedPass++;
            foreach (Coroutine c in s_Running.ToArray())
                if (!c.m_Done && c.m_Wait == Coroutine.Wait.FixedUpdate && s_FixedPass > c.m_YieldPass) Step(c);
        }

        internal static void RunEndOfFrame()
        {
            s_EndOfFramePass++;
            foreach (Coroutine c in s_Running.ToArray())
                if (!c.m_Done && c.m_Wait == Coroutine.Wait.EndOfFrame && s_EndOfFramePass > c.m_YieldPass) Step(c);
        }
    }

    /// <summary>MonoBehaviour.Invoke / InvokeRepeating by method name, on scaled time, from the frame after the call.</summary>
    internal static class Invoker
    {
        private sealed class Entry
        {
            internal MonoBehaviour Owner;
            internal string Name;
            internal double Due;
            internal float Rate;
            internal int Frame;
            internal bool Cancelled;
        }

        private static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Reset() => s_Entries.Clear();

        internal static void Add(MonoBehaviour owner, string name, float time, float rate)
        {
            s_Entries.Add(new Entry { Owner = owner, Name = name, Due = Time.Now + Math.Max(0f, time), Rate = rate, Frame = Time.s_FrameCount });
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            foreach (Entry e in s_Entries)
                if (e.Owner == (object)owner && (name == null || e.Name == name)) e.Cancelled = true;
            s_Entries.RemoveAll(e => e.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name) =>
            s_Entries.Exists(e => !e.Cancelled && e.Owner == (object)owner && (name == null || e.Name == name));

        internal static void Run()
        {
            foreach (Entry e in s_Entries.ToArray())
            {
                for (int guard = 0; guard < 1000 && !e.Cancelled; guard++)
                {
                    if (!e.Owner.IsAlive) { e.Cancelled = true; break; }
                    if (Time.s_FrameCount <= e.Frame || Time.Now < e.Due) break;
                    if (e.Rate < 0f) e.Cancelled = true;
                    else e.Due += e.Rate;
                    MethodInfo m = ScriptInfo.FindMessage(e.Owner.GetType(), e.Name, null);
                    if (m == null || m.GetParameters().Length != 0)
                    {
                        Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Name + " couldn't be called.");
                        e.Cancelled = true;
                        break;
                    }
                    Lifecycle.Call(m, e.Owner);
                }
            }
            s_Entries.RemoveAll(e => e.Cancelled);
        }
    }
}
