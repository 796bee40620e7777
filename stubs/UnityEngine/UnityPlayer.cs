// Part of the Unity engine stand-in, NOT Unity API: the player loop driver that the start and the tests
// call. A frame: advance Time; pending scene loads; Start; fixed steps (FixedUpdate, then
// WaitForFixedUpdate coroutines) while fixed time lags behind; Start for late-enabled scripts; BeforeUpdate
// hook; Update;
// Invoke calls; coroutines (null, WaitForSeconds, waits); LateUpdate; the GUI (OnGUI for each of the frame's
// input events and Repaint, each after a Layout pass; IMGUI.cs); WaitForEndOfFrame coroutines;
// OnApplicationQuit when Quit was called; pending Destroy calls.
using System;

namespace UnityEngine
{
    public static class UnityPlayer
    {
        private static float s_FrameDeltaTime = 1f / 60f;

        /// <summary>Unscaled duration of one frame (default 1/60 s).</summary>
        public static float FrameDeltaTime
        {
            get => s_FrameDeltaTime;
            set => s_FrameDeltaTime = Math.Max(value, 1e-6f);
        }

        /// <summary>True once Application.Quit() was called (until Reset).</summary>
        public static bool QuitRequested => Application.s_QuitRequested;

        /// <summary>Raised by Reset after the engine is cleared, so other stand-ins can clear their statics.</summary>
        public static event Action Resetting;

        /// <summary>Raised each frame just before the Update phase, for engine-side work of other stand-ins
        /// (e.g. dispatching received network messages on the main thread).</summary>
        public static event Action BeforeUpdate;

        private static bool s_QuitHandled;

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            Time.Advance(s_FrameDeltaTime);
            SceneManagement.SceneManager.ProcessPending();
            Lifecycle.RunStarts();
            while (Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time + 1e-9)
            {
                Time.s_FixedTime += Time.s_FixedDeltaTime;
                Time.s_InFixedStep = true;
                try
                {
                    Lifecycle.RunUpdate(i => i.FixedUpdate);
                    CoroutineScheduler.RunFixed();
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }
            Lifecycle.RunStarts();
            BeforeUpdate?.Invoke();
            Lifecycle.RunUpdate(i => i.Update);
            Invoker.Run();
            CoroutineScheduler.RunFrame();
            Lifecycle.RunUpdate(i => i.LateUpdate);
            Canvas.FitEnabled();
            GUIEngine.RunFrame();
            CoroutineScheduler.RunEndOfFrame();
            if (Application.s_QuitRequested && !s_QuitHandled)
            {
                s_QuitHandled = true;
                Lifecycle.RunApplicationQuit();
                Application.RaiseQuitting();
            }
            Lifecycle.ProcessDestroys();
        }

        /// <summary>Runs frames until Application.Quit() was called or maxFrames ran; returns the number of frames run.</summary>
        public static int Run(int maxFrames)
        {
            int frames = 0;
            while (frames < maxFrames && !Application.s_QuitRequested)
            {
                Frame();
                frames++;
            }
            return frames;
        }

        /// <summary>Destroys every object (OnDisable/OnDestroy run) and clears the engine's registries, Time,
        /// the GUI's windows and focus, scenes, resources, PlayerPrefs and the quit flag, so a test starts clean. Application.dataPath is kept.</summary>
        public static void Reset()
        {
            Lifecycle.DestroyEverything();
            Lifecycle.Reset();
            CoroutineScheduler.Reset();
            Invoker.Reset();
            GUIEngine.Reset();
            Object.ResetRegistry();
            s_FrameDeltaTime = 1f / 60f;
            Time.Reset();
            Application.Reset();
            s_QuitHandled = false;
            SceneManagement.SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.DeleteAll();
            Random.InitState(0);
            Screen.Reset();
            Cursor.Reset();
            Debug.Reset();
            Resetting?.Invoke();
        }
    }
}
