using System.Collections.Generic;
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
    /// screens carry it, driven by screen buttons: the main menu, the free practice screen, the
    /// session with the training server (ST's stand-in server), the scenery and the simulation, the
    /// exercise's end and the way back.
    /// </summary>
    [Collection("Unity")]
    public class TraineeFlowTests
    {
        /// <summary>
        /// Main menu -> Login -> the practice's parameters, a vehicle, a spawn point, the daytime and
        /// the weather chosen -> accept: the simulator signs in and the session begins, the scenery
        /// the exercise names loads with the chosen vehicle, daytime and weather, the in-game screen
        /// and the truck's dashboard show (the plough's ABS lamp off with its engine running); the
        /// in-game end button ends the exercise and the session, unloads the simulation and goes
        /// back to the main menu.
        /// </summary>
        [Fact]
        public void ThePracticeChosenOnTheScreensIsDrivenInItsSessionAndEndsBackAtTheMainMenu()
        {
            DiContainer boot = BootedSimulation.Boot();
            var gui = boot.Resolve<IGUIService>();
            var context = boot.Resolve<IContextService>();
            BootedSimulation.BehindTheLicence(boot);
            // The trainee's identification (the CPF and fingerprint screens, outside this flow): the
            // training server opens a session for a named student.
            context.CurrentStudent.ID = "52998224725";
            BootedSimulation.RegisterScenes(boot, scenery =>
            {
                BootedSimulation.Objects(scenery);
                VehicleTests.AddSpawnZone(2, new Vector3(60f, 0f, 0f));
            });

            HDES_FreePracticeMenu practice = Practice(gui);
            Transform[] parameters = practice.GridGameObject.transform.Cast<Transform>().ToArray();
            Assert.Equal(new[] { "Param_param_scenario", "Param_param_vehicle_type", "Param_param_spawn_point", "Param_param_daytime",
                "Param_param_weather_type", "Param_param_weather_intensity", "Param_param_wind_intensity", "Param_param_wind_direction" }, parameters.Select(p => p.name));
            for (int click = 0; click < 4; click++)
            {
                Click(parameters[1].gameObject);
            }
            Click(parameters[2].gameObject);
            // Night, rain at its highest intensity.
            foreach (int parameter in new[] { 3, 3, 4, 4, 5, 5, 5 })
            {
                Click(parameters[parameter].gameObject);
            }
            Assert.Equal("< Quitanieves >", parameters[1].GetComponent<HSelectionButton>().SelectionValueLabel.text);
            Click(practice.AcceptButton.gameObject);
            DiContainer scene = BootedSimulation.AwaitLoad();
            UnityPlayer.Run(2);

            Assert.Equal(new Dictionary<string, string> { { "SCENARIO", "Cityland" }, { "VEHICLE_TYPE", "SNOWPLOW_WEDGE" }, { "SPAWN_POINT", "2" }, { "DAYTIME", "NIGHT" },
                { "WEATHER_TYPE", "RAINY" }, { "WEATHER_INTENSITY", "HIGH" }, { "WIND_INTENSITY", "NONE" }, { "WIND_DIRECTION", "NORTH" } }, context.CurrentExerciseParameteres);
            var environment = scene.Resolve<IEnvironmentService>().EnvironmentConfig;
            Assert.Equal((TDaytime.NIGHT, TWeather.RAINY, TIntensity.HIGH), (environment.CurrentDaytime, environment.CurrentWeather, environment.CurrentIntensity));
            Assert.StartsWith("52998224725-", context.GetVariableValue<string>("SessionID"));
            Assert.Equal("SNOWPLOW_WEDGE", scene.Resolve<VehicleDynamics.IVehicleService>().StaticInfo.MenuKey);
            var spawnPoints = scene.Resolve<ISpawnPointService>();
            Assert.Equal("SpawnZone2", spawnPoints.GetSpawnPointDefault().transform.parent.name);
            var inGame = Assert.IsType<HSCR_InGameScreen>(gui.CurrentScreen);
            Assert.NotNull(Object.FindObjectOfType<HSCR_LiftDashboard>().GetComponentInChildren<TPVelocityHandler>());
            // With the engine running the plough's dashboard shows its ABS on: the lamp is off.
            scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics.VehicleBase.data.Set(VehiclePhysics.Channel.Vehicle, 3, 1);
            UnityPlayer.Run(3);
            Assert.Equal(0f, Object.FindObjectOfType<HDES_TP_RetarderAbsAsrOthers>().ABS.color.a);

            Click(inGame.transform.Find("EndExercise").gameObject);
            UnityPlayer.Run(3);

            Assert.False(spawnPoints.IsServiceReady);
            Assert.Equal(new[] { BootScene.Name }, Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));
            Assert.IsType<HSCR_ChooseLoginOrDemo>(gui.CurrentScreen);
            Assert.Equal("Idle", LoginState(boot));
            Assert.Null(BootTests.ShownPopup(boot));
        }

        /// <summary>
        /// A cancel on the practice screen goes back to the main menu without a session; a sign-in
        /// the training server refuses (the fleet named no serial number) shows the server's message,
        /// and its accept goes back to the main menu.
        /// </summary>
        [Fact]
        public void ACancelledPracticeBeginsNoSessionAndARefusedSignInShowsItsPopup()
        {
            DiContainer boot = BootedSimulation.Boot();
            var gui = boot.Resolve<IGUIService>();
            BootedSimulation.BehindTheLicence(boot, null);

            Click(Practice(gui).CancelButton.gameObject);
            UnityPlayer.Run(2);

            Assert.IsType<HSCR_ChooseLoginOrDemo>(gui.CurrentScreen);
            Assert.Equal("Idle", LoginState(boot));
            Assert.Null(boot.Resolve<IContextService>().GetVariableValue<string>("SessionID"));

            Click(Practice(gui).AcceptButton.gameObject);
            UnityPlayer.Run(2);

            PopupPanel popup = BootTests.ShownPopup(boot);
            Assert.Equal("Simulator not identified", popup.message.text);
            popup.buttons[0].ProcessOnClick();
            UnityPlayer.Run(2);
            Assert.IsType<HSCR_ChooseLoginOrDemo>(gui.CurrentScreen);
            Assert.Equal("Idle", LoginState(boot));
            Assert.Null(BootTests.ShownPopup(boot));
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
