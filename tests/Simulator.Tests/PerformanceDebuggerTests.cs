using System;
using System.IO;
using FENVENIA.PerformanceDebugger.Windows;
using TellaDor.Services;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The performance debugger's windows, used through the mouse as a user would: the
    /// player loop's GUI passes run their OnGUI and the controls answer the clicks.
    /// </summary>
    [Collection("Unity")]
    public class PerformanceDebuggerTests
    {
        /// <summary>
        /// A debugger manager injected by the project's container (its input service started as
        /// the start does, whose debug button, 247, the manager subscribes); the button, pressed
        /// through the on-screen controls' source, shows it, so it starts.
        /// </summary>
        private static PerformanceDebuggerManager StartDebugger(DiContainer container)
        {
            var debugger = new GameObject("Debugger");
            debugger.SetActive(false);
            var manager = debugger.AddComponent<PerformanceDebuggerManager>();
            manager.vrpd = new GameObject("VRPanel");
            container.InjectGameObject(debugger);
            debugger.SetActive(true);
            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.Debug_ProfilingWindow), true);
            UnityPlayer.Frame();
            UnityPlayer.Frame();
            return manager;
        }

        /// <summary>Presses the left button at a point of the screen's GUI coordinates (y from the top),
        /// moves the mouse to another and releases it there, a frame each, then runs a frame more.</summary>
        internal static void Drag(Vector2 from, Vector2 to)
        {
            Input.SetMousePosition(new Vector3(from.x, Screen.height - from.y));
            Input.SetMouseButton(0, true);
            UnityPlayer.Frame();
            Input.SetMousePosition(new Vector3(to.x, Screen.height - to.y));
            UnityPlayer.Frame();
            Input.SetMouseButton(0, false);
            UnityPlayer.Frame();
            UnityPlayer.Frame();
        }

        internal static void Click(string control)
        {
            Rect drawn = GUI.DrawnRect(control);
            Assert.NotEqual(Rect.zero, drawn);
            Drag(drawn.center, drawn.center);
        }

        /// <summary>
        /// The boot scene holds the debugger's manager, hidden; behind the checks, after a practice
        /// (the boot scene loaded again at its end), its button (247, on the on-screen controls)
        /// shows the one manager.
        /// </summary>
        [Fact]
        public void TheBootScenesDebuggerShowsOnItsButton()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.BehindTheLicence(boot);
            BootedSimulation.RegisterScenes(boot);
            var gui = boot.Resolve<IGUIService>();
            VehicleSystemsTests.Practice(gui);
            TraineeFlowTests.Click(((Component)gui.CurrentScreen).transform.Find("EndExercise").gameObject);
            UnityPlayer.Run(3);
            var manager = Assert.Single(UnityEngine.Object.FindObjectsOfType<PerformanceDebuggerManager>());
            Assert.False(manager.enabled);
            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.Debug_ProfilingWindow), true);
            UnityPlayer.Frame();
            UnityPlayer.Frame();
            Assert.True(manager.enabled);
        }

        [Fact]
        public void AWindowDraggedAwayIsSavedByTheSaveLayoutButtonAndTheNextStartReopensItThere()
        {
            DiContainer container = ProjectServices.StartUpTo(typeof(IInputService));
            string dataPath = Application.dataPath;
            // The layout goes beside the data folder: a fresh one.
            string root = Path.Combine(Path.GetTempPath(), "layout" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "data"));
            Application.dataPath = Path.Combine(root, "data");
            string errors = "";
            Application.logMessageReceived += (message, stack, type) => errors += type == LogType.Log ? "" : message;
            try
            {
                PerformanceDebuggerManager manager = StartDebugger(container);
                Click("FPS");
                FPSWindow fps = manager.GetComponentInChildren<FPSWindow>();
                Assert.Equal(new Rect(20, 20, 120, 60), fps.windowPosition);

                // Dragged by its title bar, in front of the manager's window.
                Drag(new Vector2(80, 30), new Vector2(380, 130));
                Assert.Equal(new Rect(320, 120, 120, 60), fps.windowPosition);

                Click("Save");
                Assert.True(manager.IsOpen(WindowsID.Id.Save));
                Click("Save Layout");
                UnityEngine.Object.Destroy(manager.gameObject);
                UnityPlayer.Frame();

                manager = StartDebugger(container);
                Assert.Equal(new Rect(320, 120, 120, 60), manager.GetComponentInChildren<FPSWindow>().windowPosition);
                Assert.False(manager.IsOpen(WindowsID.Id.Save));
                Assert.Equal("", errors);
            }
            finally
            {
                Application.dataPath = dataPath;
                Directory.Delete(root, true);
            }
        }
    }
}
