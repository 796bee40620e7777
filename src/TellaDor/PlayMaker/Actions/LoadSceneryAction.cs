using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Loads the scenery the exercise names (its SCENARIO parameter) through the scenery service;
    /// the scenery's scene adds the simulation scene. In the instructor mode the exercise is first
    /// asked of the simulator joined, as the instructor's scene asks it (its parameters become the
    /// context's), once connected and again on each connection made until it is answered (a session
    /// row clicked again joins anew). Finishes when the simulation begins (the simulation scene's load
    /// complete), once the FSM's actions have taken the simulation scene's services from the scene
    /// the GUI service links (its orchestrator, which OnExerciseEnd ends).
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

        [Inject]
        private ISimulatorModes simulatorModes;

        [Inject]
        private INetworkService netService;

        [Inject]
        private INetworkMessageService networkMessageService;

        public override void OnEnter()
        {
            globalOrchestrator.OnGoToSimulationEvent += OnGoToSimulation;
            if (!simulatorModes.IsInstructorMode())
            {
                LoadExerciseScenery();
            }
            else if (netService.IsConnected())
            {
                RequestExercise(null);
            }
            else
            {
                netService.OnClientConnected += RequestExercise;
            }
        }

        public override void OnExit()
        {
            globalOrchestrator.OnGoToSimulationEvent -= OnGoToSimulation;
            netService.OnClientConnected -= RequestExercise;
        }

        private void RequestExercise(NetworkConnection connection)
        {
            networkMessageService.RequestExerciseConfiguration((exercise, parameters) =>
            {
                netService.OnClientConnected -= RequestExercise;
                contextService.ValidateParameters(parameters);
                LoadExerciseScenery();
            });
        }

        private void LoadExerciseScenery()
        {
            string scenery;
            contextService.CurrentExerciseParameteres.TryGetValue(ExerciseParamKeys.PARAM_SCENARIO, out scenery);
            sceneryService.LoadScene(scenery);
        }

        private void OnGoToSimulation()
        {
            globalOrchestrator.OnGoToSimulationEvent -= OnGoToSimulation;
            guiService.Container.InjectGameObject(Owner);
            Finish();
        }
    }
}
