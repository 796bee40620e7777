using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Loads the scenery the exercise names (its SCENARIO parameter) through the scenery service;
    /// the scenery's scene adds the simulation scene. Finishes when the simulation begins (the
    /// simulation scene's load complete), once the FSM's actions have taken the simulation scene's
    /// services from the scene the GUI service links (its orchestrator, which OnExerciseEnd ends).
    /// </summary>
    [ActionCategory("JALTALOR Configuration")]
    public class LoadSceneryAction : FsmStateAction
    {
        [Inject]
        private ISceneryService sceneryService;

        [Inject]
        private IContextService contextService;

        [Inject]
        private GlobalOrchestratorFromList globalOrchestrator;

        [Inject]
        private IGUIService guiService;

        public override void OnEnter()
        {
            string scenery;
            contextService.CurrentExerciseParameteres.TryGetValue(ExerciseParamKeys.PARAM_SCENARIO, out scenery);
            globalOrchestrator.OnGoToSimulationEvent += OnGoToSimulation;
            sceneryService.LoadScene(scenery);
        }

        public override void OnExit()
        {
            globalOrchestrator.OnGoToSimulationEvent -= OnGoToSimulation;
        }

        private void OnGoToSimulation()
        {
            globalOrchestrator.OnGoToSimulationEvent -= OnGoToSimulation;
            guiService.Container.InjectGameObject(Owner);
            Finish();
        }
    }
}
