using HutongGames.PlayMaker;
using TellaDor.Services;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class OrchestratorHelper : MonoBehaviour 
{
    [Inject]
    GlobalOrchestratorFromList globalOrchestrator;

	[Inject]
	IOrchestrator orchestrator;

    [Inject]
    IGUIService guiService;

	// Use this for initialization
	void Start () 
	{
        globalOrchestrator.OnInitializationComplete += OnGlobalOrchestratorCompleted;
        StartCoroutine(Initialize());
    }

    /// <summary>
    /// Waits 0.1 seconds before initializing global services, so it starts after other objects'
    /// Start methods have run this frame.
    /// </summary>
    IEnumerator Initialize()
    {
        yield return new WaitForSeconds(0.1f);
        globalOrchestrator.Initialize();
    }

    /// <summary>
    /// Runs the scene orchestrator only after every global service is ready.
    /// </summary>
    void OnGlobalOrchestratorCompleted()
    {
        globalOrchestrator.OnInitializationComplete -= OnGlobalOrchestratorCompleted;
        orchestrator.OnLoadComplete += OnLoadComplete;
        orchestrator.Init();
    }

	/// <summary>
	/// Hides every screen, including the loading screen, once the scene orchestrator has finished
	/// loading; the simulation has begun.
	/// </summary>
	void OnLoadComplete() 
	{
		orchestrator.OnLoadComplete -= OnLoadComplete;
		guiService.HideAllScreens();
		inSimulation = true;
		globalOrchestrator.OnGoToSimulation();
	}

	/// <summary>
	/// The simulation scene ends: a simulation that had begun finalises the scene and is over.
	/// </summary>
	void OnDestroy()
	{
		if (inSimulation)
		{
			inSimulation = false;
			orchestrator.InvokeFinalizeInScene(null);
			globalOrchestrator.OnBackFromSimulation();
		}
	}

	bool inSimulation;
}
