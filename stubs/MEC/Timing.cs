// Stand-in for the MEC coroutine runner (MovementEffects.Timing): a component running IEnumerator<float>
// coroutines in the player loop, in the segment given (Update, FixedUpdate, LateUpdate, or SlowUpdate
// seven times a second). A coroutine runs to its first yield when started, later at most once per pass of
// its segment (frame, or fixed step), once Time.time has reached the value it yielded: WaitForSeconds(s)
// yields "now + s", 0 means the next pass, WaitUntilDone(other) holds it until that coroutine ends. The
// handle of a coroutine is the enumerator itself. Destroying the component ends its coroutines.
// The segment parameter is typed System.Enum because the Segment enum is declared by the project
// (src/MovementEffects/Segment.cs); it is matched by name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public class Timing : MonoBehaviour
    {
        private enum Loop { Update, FixedUpdate, LateUpdate, SlowUpdate }

        private sealed class Routine
        {
            internal Timing Owner;
            internal IEnumerator<float> Handle;
            internal Loop Segment;
            internal float ResumeAt;
            internal int StepFrame;
            internal float StepFixedTime;
            internal Routine WaitingOn;
            internal bool Done;
        }

        private const float SlowUpdateInterval = 1f / 7f;

        private static Timing s_Instance;
        private static readonly List<Timing> s_Live = new List<Timing>();
        private static Routine s_Current;

        private readonly List<Routine> m_Routines = new List<Routine>();
        private float m_NextSlowUpdate;

        static Timing()
        {
            UnityPlayer.Resetting += () =>
            {
                s_Instance = null;
                s_Live.Clear();
                s_Current = null;
            };
        }

        /// <summary>The shared runner; created on a new object when there is none.</summary>
        public static Timing Instance
        {
            get
            {
                if (s_Instance == null) s_Instance = new GameObject("Movement Effects").AddComponent<Timing>();
                return s_Instance;
            }
        }

        /// <summary>Yield this to resume after that many seconds.</summary>
        public static float WaitForSeconds(float waitTime) => Time.time + waitTime;

        /// <summary>Yield this to resume once that coroutine has ended (at once if it is not running).</summary>
        public static float WaitUntilDone(IEnumerator<float> otherCoroutine)
        {
            Routine target = Find(otherCoroutine);
            if (target == null || s_Current == null || target == s_Current) return 0f;
            s_Current.WaitingOn = target;
            return float.NaN;
        }

        /// <summary>Calls the action after the delay, on the shared runner.</summary>
        public static void CallDelayed(float delay, Action action)
        {
            if (action == null) return;
            Instance.Run(Delayed(delay, action), Loop.Update);
        }

        private static IEnumerator<float> Delayed(float delay, Action action)
        {
            yield return WaitForSeconds(delay);
            action();
        }

        public IEnumerator<float> RunCoroutineOnInstance(IEnumerator<float> coroutine, Enum segment)
        {
            Loop loop = segment != null && Enum.TryParse(segment.ToString(), out Loop parsed) ? parsed : Loop.Update;
            return Run(coroutine, loop);
        }

        public void KillCoroutineOnInstance(IEnumerator<float> coroutine)
        {
            foreach (Routine r in m_Routines.ToArray())
                if (r.Handle == coroutine) End(r);
        }

        private IEnumerator<float> Run(IEnumerator<float> coroutine, Loop segment)
        {
            if (coroutine == null) return null;
            if (!s_Live.Contains(this)) s_Live.Add(this);
            var r = new Routine { Owner = this, Handle = coroutine, Segment = segment };
            m_Routines.Add(r);
            Step(r);
            return coroutine;
        }

        private void Step(Routine r)
        {
            r.StepFrame = Time.frameCount;
            r.StepFixedTime = Time.fixedTime;
            r.WaitingOn = null;
            Routine outer = s_Current;
            s_Current = r;
            bool more;
            try
            {
                more = r.Handle.MoveNext();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e, this);
                more = false;
            }
            finally
            {
                s_Current = outer;
            }
            if (r.Done) return;
            if (!more)
            {
                End(r);
                return;
            }
            if (r.WaitingOn != null && r.WaitingOn.Done) r.WaitingOn = null;
            float resumeAt = r.Handle.Current;
            r.ResumeAt = float.IsNaN(resumeAt) ? float.NegativeInfinity : resumeAt;
        }

        private static void End(Routine r)
        {
            r.Done = true;
            r.Owner.m_Routines.Remove(r);
            foreach (Timing t in s_Live)
                foreach (Routine w in t.m_Routines)
                    if (w.WaitingOn == r) w.WaitingOn = null;
        }

        private static Routine Find(IEnumerator<float> handle)
        {
            if (handle == null) return null;
            foreach (Timing t in s_Live)
                foreach (Routine r in t.m_Routines)
                    if (r.Handle == handle && !r.Done) return r;
            return null;
        }

        private void RunSegment(Loop segment)
        {
            foreach (Routine r in m_Routines.ToArray())
            {
                if (r.Done || r.Segment != segment || r.WaitingOn != null) continue;
                bool passed = segment == Loop.FixedUpdate ? Time.fixedTime > r.StepFixedTime : Time.frameCount > r.StepFrame;
                if (passed && Time.time >= r.ResumeAt) Step(r);
            }
        }

        private void Awake()
        {
            if (!s_Live.Contains(this)) s_Live.Add(this);
            if (s_Instance == null) s_Instance = this;
        }

        private void Update()
        {
            RunSegment(Loop.Update);
            if (Time.time >= m_NextSlowUpdate)
            {
                m_NextSlowUpdate = Time.time + SlowUpdateInterval;
                RunSegment(Loop.SlowUpdate);
            }
        }

        private void FixedUpdate() => RunSegment(Loop.FixedUpdate);

        private void LateUpdate() => RunSegment(Loop.LateUpdate);

        private void OnDestroy()
        {
            foreach (Routine r in m_Routines.ToArray()) End(r);
            s_Live.Remove(this);
        }
    }
}
