using HutongGames.PlayMaker;
using UnityEngine.SceneManagement;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Unloads the simulation: loads the start scene again (the first of the build), which takes
    /// the place of the scenery's scene and the simulation scene it added (the simulation ends with
    /// its OrchestratorHelper); the start scene's ProductConfigurator finds the global services
    /// initialised and sends StartSimulator again, which the simulator FSM, past its checks, does
    /// not take. Finishes at once.
    /// </summary>
    [ActionCategory("JALTALOR Configuration")]
    public class UnloadSimulationAction : FsmStateAction
    {
        private const int START_SCENE = 0;

        public override void OnEnter()
        {
            SceneManager.LoadScene(START_SCENE);
            Finish();
        }
    }
}
