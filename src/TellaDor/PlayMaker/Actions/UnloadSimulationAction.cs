using HutongGames.PlayMaker;
using UnityEngine.SceneManagement;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Unloads the simulation: unloads the simulation scene first, while the scenery's objects still
    /// stand (the simulation ends with its OrchestratorHelper, whose scene services let go of them),
    /// then loads the start scene again (the first of the build), which takes the scenery's place;
    /// the start scene's ProductConfigurator finds the global services initialised and sends
    /// StartSimulator again, which the simulator FSM, past its checks, does not take. Finishes at once.
    /// </summary>
    [ActionCategory("JALTALOR Configuration")]
    public class UnloadSimulationAction : FsmStateAction
    {
        private const int START_SCENE = 0;

        private const string SIMULATION_SCENE = "SimulationScene";

        public override void OnEnter()
        {
            if (SceneManager.GetSceneByName(SIMULATION_SCENE).isLoaded)
            {
                SceneManager.UnloadSceneAsync(SIMULATION_SCENE);
            }
            SceneManager.LoadScene(START_SCENE);
            Finish();
        }
    }
}
