using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The trainee's flow behind the licence, as the product's simulator and login FSMs and its
    /// screens carry it, driven by the cabin's menu buttons: the main menu, the free practice screen,
    /// the ID form, the session with the training server (ST's stand-in server), the scenery and the simulation, the
    /// exercise's end and the way back.
    /// </summary>
    [Collection("Unity")]
    public class TraineeFlowTests
    {
        /// <summary>
        /// By the cabin's menu buttons only: main menu -> Login -> the practice's parameters, a
        /// vehicle, a spawn point, the daytime and the weather chosen -> accept -> the student's
        /// number typed on the ID form: the simulator signs in and the session begins for that
        /// student, the scenery the exercise names loads with the chosen vehicle, daytime and weather (the rain's sound playing),
        /// the in-game screen and the truck's dashboard show (the plough's ABS lamp off with its
        /// engine running); the in-game end button ends the exercise and the session, unloads the
        /// simulation and goes
        /// back to the main menu.
        /// </summary>
        [Fact]
        public void ThePracticeChosenByTheCabinIsDrivenInTheStudentsSessionAndEndsBackAtTheMainMenu()
        {
            DiContainer boot = BootedSimulation.Boot();
            var gui = boot.Resolve<IGUIService>();
            var context = boot.Resolve<IContextService>();
            BootedSimulation.BehindTheLicence(boot);
            BootedSimulation.RegisterScenes(boot, scenery =>
            {
                BootedSimulation.Objects(scenery);
                VehicleTests.AddSpawnZone(2, new Vector3(60f, 0f, 0f));
            });

            Press(BabelSignal.DPadCenter);
            UnityPlayer.Run(2);
            HDES_FreePracticeMenu practice = ((Component)gui.CurrentScreen).GetComponentInChildren<HDES_FreePracticeMenu>();
            Transform[] parameters = practice.GridGameObject.transform.Cast<Transform>().ToArray();
            Assert.Equal(new[] { "Param_Escenario", "Param_Vehículo", "Param_Punto de salida", "Param_Hora del día", "Param_Clima",
                "Param_Intensidad del clima", "Param_Intensidad del viento", "Param_Dirección del viento" }, parameters.Select(p => p.name));
            Press(BabelSignal.DPadDown);
            for (int press = 0; press < 4; press++)
            {
                Press(BabelSignal.DPadCenter);
            }
            // Spawn point 2, night, rain at its highest intensity.
            foreach (int presses in new[] { 1, 2, 2, 3 })
            {
                Press(BabelSignal.DPadDown);
                for (int press = 0; press < presses; press++)
                {
                    Press(BabelSignal.DPadCenter);
                }
            }
            Assert.Equal("< Quitanieves >", parameters[1].GetComponent<HSelectionButton>().SelectionValueLabel.text);
            // Past the wind's two parameters to accept.
            for (int press = 0; press < 3; press++)
            {
                Press(BabelSignal.DPadDown);
            }
            Press(BabelSignal.DPadCenter);
            TypeOnTheIdForm("52998224725");
            DiContainer scene = BootedSimulation.AwaitLoad();
            UnityPlayer.Run(2);

            Assert.Equal(new Dictionary<string, string> { { "SCENARIO", "Cityland" }, { "VEHICLE_TYPE", "SNOWPLOW_WEDGE" }, { "SPAWN_POINT", "2" }, { "DAYTIME", "NIGHT" },
                { "WEATHER_TYPE", "RAINY" }, { "WEATHER_INTENSITY", "HIGH" }, { "WIND_INTENSITY", "NONE" }, { "WIND_DIRECTION", "NORTH" } }, context.CurrentExerciseParameteres);
            Assert.Equal("52998224725", context.CurrentStudent.ID);
            var environment = scene.Resolve<IEnvironmentService>().EnvironmentConfig;
            Assert.Equal((TDaytime.NIGHT, TWeather.RAINY, TIntensity.HIGH), (environment.CurrentDaytime, environment.CurrentWeather, environment.CurrentIntensity));
            // The rain sounds from the load: its switch set and the weather's event playing.
            GameObject weather = Object.FindObjectOfType<TellaDor.Services.Audio.Managers.EnvironmentAudioManager>().gameObject;
            Assert.Equal(AkSoundEngine.GetIDFromString("Rain_High"), AkSoundEngine.GetSwitch(AkSoundEngine.GetIDFromString("Weather"), weather));
            Assert.Contains(AkSoundEngine.Playing.Values, p => p.GameObject == weather && p.EventId == AkSoundEngine.GetIDFromString("Weather_On"));
            Assert.StartsWith("52998224725-", context.GetVariableValue<string>("SessionID"));
            Assert.Equal("SNOWPLOW_WEDGE", scene.Resolve<VehicleDynamics.IVehicleService>().StaticInfo.MenuKey);
            var spawnPoints = scene.Resolve<ISpawnPointService>();
            Assert.Equal("SpawnZone2", spawnPoints.GetSpawnPointDefault().transform.parent.name);
            Assert.IsType<HSCR_InGameScreen>(gui.CurrentScreen);
            Assert.NotNull(Object.FindObjectOfType<HSCR_LiftDashboard>().GetComponentInChildren<TPVelocityHandler>());
            // With the engine running the plough's dashboard shows its ABS on: the lamp is off.
            scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics.VehicleBase.data.Set(VehiclePhysics.Channel.Vehicle, 3, 1);
            UnityPlayer.Run(3);
            Assert.Equal(0f, Object.FindObjectOfType<HDES_TP_RetarderAbsAsrOthers>().ABS.color.a);

            Press(BabelSignal.DPadCenter);
            UnityPlayer.Run(3);

            Assert.False(spawnPoints.IsServiceReady);
            Assert.Equal(new[] { BootScene.Name }, Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));
            Assert.IsType<HSCR_ChooseLoginOrDemo>(gui.CurrentScreen);
            Assert.Equal("Idle", LoginState(boot));
            Assert.Null(BootTests.ShownPopup(boot));
        }

        /// <summary>
        /// A cancel on the practice screen, and one on the ID form, go back to the main menu without
        /// a session; with web services off and the recorded sign-in reply missing, the sign-in
        /// fails with 31.0 and no session begins: its popup's accept goes back to the main menu, where
        /// the cabin pushes Login.
        /// </summary>
        [Fact]
        public void ACancelBeginsNoSessionAndAFailedSignInShowsItsPopup()
        {
            string installation = Path.Combine(Path.GetTempPath(), "trainee-" + System.Guid.NewGuid());
            // The installation without its recorded sign-in reply.
            DiContainer boot = BootedSimulation.Boot(onSceneBuilt: c =>
            {
                CopyDirectory(Application.dataPath, installation);
                File.Delete(Path.Combine(installation, "configuration", "fakes", "initialLoginResponse.xml"));
                Application.dataPath = installation;
                c.Resolve<TellaDor.Configuration.IConfiguration>().SetStrValue("Configuration_EnableWebservices", "0");
                // The interop service reads the setting when it is injected, as it was with the project context.
                c.Inject(c.Resolve<IInteropService>());
            });
            var gui = boot.Resolve<IGUIService>();
            var context = boot.Resolve<IContextService>();
            BootedSimulation.BehindTheLicence(boot);

            // Up from the first parameter reaches the practice's cancel (its buttons' loop), up
            // again its accept; up from the ID form's first key its cancel.
            Press(BabelSignal.DPadCenter);
            Press(BabelSignal.DPadUp);
            Press(BabelSignal.DPadCenter);
            UnityPlayer.Run(2);
            Assert.IsType<HSCR_ChooseLoginOrDemo>(gui.CurrentScreen);
            Assert.Equal("Idle", LoginState(boot));

            Press(BabelSignal.DPadCenter);
            Press(BabelSignal.DPadUp);
            Press(BabelSignal.DPadUp);
            Press(BabelSignal.DPadCenter);
            Assert.NotNull(((Component)gui.CurrentScreen).GetComponentInChildren<HDES_CPFDigits>());
            Press(BabelSignal.DPadUp);
            Press(BabelSignal.DPadCenter);
            UnityPlayer.Run(2);
            Assert.IsType<HSCR_ChooseLoginOrDemo>(gui.CurrentScreen);
            Assert.Equal("Idle", LoginState(boot));
            Assert.Null(context.GetVariableValue<string>("SessionID"));

            Press(BabelSignal.DPadCenter);
            Press(BabelSignal.DPadUp);
            Press(BabelSignal.DPadUp);
            Press(BabelSignal.DPadCenter);
            TypeOnTheIdForm("52998224725");
            UnityPlayer.Run(2);

            PopupPanel popup = BootTests.ShownPopup(boot);
            Assert.NotNull(popup);
            Assert.StartsWith("Error [31.0]", popup.message.text);
            Assert.Null(context.GetVariableValue<string>("SessionID"));
            Press(BabelSignal.DPadCenter);
            UnityPlayer.Run(2);
            Assert.IsType<HSCR_ChooseLoginOrDemo>(gui.CurrentScreen);
            Assert.Equal("Idle", LoginState(boot));
            Assert.Null(BootTests.ShownPopup(boot));
            Assert.Equal(1, SceneManager.sceneCount);
            // The cabin reaches Login there and pushes it.
            Press(BabelSignal.DPadCenter);
            Assert.NotNull(((Component)gui.CurrentScreen).GetComponentInChildren<HDES_FreePracticeMenu>());
            Directory.Delete(installation, true);
        }

        /// <summary>
        /// The main menu's Update (shown once the updater announces a version through the user's
        /// environment, which this platform does not keep: the test sends its event) asks whether
        /// to update; the question's cancel goes back to the main menu (the cabin pushes Login), its accept hands over to
        /// the updater: the simulator quits.
        /// </summary>
        [Fact]
        public void TheMainMenusUpdateAsksWhetherToUpdateAndItsAcceptQuitsForTheUpdater()
        {
            DiContainer boot = BootedSimulation.Boot();
            var gui = boot.Resolve<IGUIService>();
            BootedSimulation.BehindTheLicence(boot);
            BootScene.SimulatorFsm.SendEvent("Update");
            UnityPlayer.Run(2);
            PopupPanel popup = BootTests.ShownPopup(boot);
            Assert.Equal("Actualización disponible", popup.title.text);
            // The cabin goes right to the cancel and left back to the accept, not to the menu behind.
            Press(BabelSignal.DPadRight);
            Press(BabelSignal.DPadLeft);
            Assert.Same(popup.buttons[0].gameObject, EventSystem.current.currentSelectedGameObject);
            Press(BabelSignal.DPadRight);
            Press(BabelSignal.DPadCenter);
            UnityPlayer.Run(2);
            Assert.IsType<HSCR_ChooseLoginOrDemo>(gui.CurrentScreen);
            Assert.False(UnityPlayer.QuitRequested);
            // The cabin reaches Login there and pushes it.
            Press(BabelSignal.DPadCenter);
            Assert.NotNull(((Component)gui.CurrentScreen).GetComponentInChildren<HDES_FreePracticeMenu>());
            Press(BabelSignal.DPadUp);
            Press(BabelSignal.DPadCenter);

            BootScene.SimulatorFsm.SendEvent("Update");
            UnityPlayer.Run(2);
            Press(BabelSignal.DPadCenter);
            Assert.True(UnityPlayer.QuitRequested);
        }

        /// <summary>
        /// The training server refuses the session's end (a session it does not know): its popup
        /// shows, and its accept unloads the simulation before the main menu shows, where the cabin
        /// pushes Login.
        /// </summary>
        [Fact]
        public void ARefusedEndUnloadsTheSimulationBeforeTheMainMenu()
        {
            DiContainer boot = BootedSimulation.Boot();
            var gui = boot.Resolve<IGUIService>();
            var context = boot.Resolve<IContextService>();
            BootedSimulation.BehindTheLicence(boot);
            BootedSimulation.RegisterScenes(boot);
            Press(BabelSignal.DPadCenter);
            Press(BabelSignal.DPadUp);
            Press(BabelSignal.DPadUp);
            Press(BabelSignal.DPadCenter);
            TypeOnTheIdForm("52998224725");
            DiContainer scene = BootedSimulation.AwaitLoad();
            Assert.True(BootedSimulation.Loaded);
            context.SetVariableValue("SessionID", "52998224725-unknown");

            Press(BabelSignal.DPadCenter);
            UnityPlayer.Run(2);
            Assert.Equal("Unknown session 52998224725-unknown", BootTests.ShownPopup(boot).message.text);
            Press(BabelSignal.DPadCenter);
            UnityPlayer.Run(3);

            Assert.False(scene.Resolve<ISpawnPointService>().IsServiceReady);
            Assert.Equal(new[] { BootScene.Name }, Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));
            Assert.IsType<HSCR_ChooseLoginOrDemo>(gui.CurrentScreen);
            Assert.Equal("Idle", LoginState(boot));
            // The cabin reaches Login there and pushes it.
            Press(BabelSignal.DPadCenter);
            Assert.NotNull(((Component)gui.CurrentScreen).GetComponentInChildren<HDES_FreePracticeMenu>());
        }

        /// <summary>
        /// A press of the cabin's menu button (its press and its release, a frame each).
        /// </summary>
        internal static void Press(BabelSignal button)
        {
            BabelInput.SetButtonValue(button, 1f);
            UnityPlayer.Frame();
            BabelInput.SetButtonValue(button, 0f);
            UnityPlayer.Frame();
        }

        /// <summary>
        /// Types the number on the ID form by the cabin's menu buttons: for each digit, its key
        /// reached (up the previous, down the next) and accepted.
        /// </summary>
        internal static void TypeOnTheIdForm(string number)
        {
            foreach (char digit in number)
            {
                for (int press = 0; press < 10 && EventSystem.current.currentSelectedGameObject.name[0] != digit; press++)
                {
                    Press(EventSystem.current.currentSelectedGameObject.name[0] > digit ? BabelSignal.DPadUp : BabelSignal.DPadDown);
                }
                Press(BabelSignal.DPadCenter);
            }
        }

        private static void CopyDirectory(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
        }

        /// <summary>The main menu's Login button, then the practice screen's menu.</summary>
        internal static HDES_FreePracticeMenu Practice(IGUIService gui)
        {
            Click(((Component)gui.CurrentScreen).GetComponentInChildren<HDES_MainMenu>().loginButton.gameObject);
            UnityPlayer.Run(3);
            return ((Component)gui.CurrentScreen).GetComponentInChildren<HDES_FreePracticeMenu>();
        }

        internal static void Click(GameObject button)
        {
            ExecuteEvents.Execute(button, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        private static string LoginState(DiContainer boot)
        {
            return boot.Resolve<TellaDor.ProductFsmFactory>().CreateLoginFsm().GetComponent<PlayMakerFSM>().ActiveStateName;
        }
    }
}
