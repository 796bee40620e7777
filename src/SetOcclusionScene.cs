/*
 * Loads the occlusion scene bundle for the current scenario. The scenario name comes from a
 * different place in each mode: the SCENARIO exercise parameter in simulation mode, a UDP reply in
 * instructor mode, or the replay session's Scenery in replay mode. SetScene unloads the bundle
 * remembered from the previous call and loads the first localized scene whose name contains "_oc".
 * OnSceneLoaded then passes that name to the network service and finishes the action.
 */
using System;
using System.Linq;
using UnityEngine;
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Replay;
using TellaDor.SimulatorModes;
using DistantLights;
using Zenject;

/// <summary>
/// FSM Action que obtiene el paquete que contiene la escena OC del escenario recibido y lo carga
/// </summary>
[ActionCategory("JALTALOR Configuration")]
public class SetOcclusionScene : FsmStateAction
{
    [Inject]
    private INetworkService netService;
    [Inject]
    private IBundleService bundleService;
    [Inject]
    private IContextService contextService;
    [Inject]
    private ISimulatorModes mode;
    [Inject]
    private ReplayFileManager replayFileManager;

    public FsmString simulationSceneName;
    private string sceneFromNet = string.Empty;
    private bool waitForNet = false;
    /// <summary>
    /// Static, so the scene loaded through one instance is the one unloaded by the next SetScene
    /// call on any instance.
    /// </summary>
    private static string lastOclusionScene = string.Empty;
    /// <summary>
    /// Creación del action
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        string sceneName = string.Empty;
        if (this.mode.IsSimulationMode())
        {
            this.contextService.CurrentExerciseParameteres.TryGetValue("SCENARIO", out sceneName);
            SetScene(sceneName);
        }            
    
        if (this.mode.IsInstructorMode())
        {
            // In instructor mode the name arrives later: OnUdpReceived stores the reply, and
            // OnUpdate applies it on a following frame.
            waitForNet = true;
            sceneFromNet = string.Empty;
            this.netService.OnUdpMessageReceived += OnUdpReceived;
            this.netService.SendUdpMessage("SCENARIO", contextService.GetVariableValue<string>("Remote_IP"));
        }

        if (this.mode.IsReplayMode())
        {
            SessionInfo sessionInfo = new SessionInfo();
            // With no session loaded yet, only the header of the file at the context's
            // ReplayFilePath is read to get the scenery.
            if (ObjectUtil.IsNull(this.replayFileManager.Session))
            {
                this.replayFileManager.ReadHeaderAndClose(this.contextService.GetVariableValue<string>("ReplayFilePath"), out sessionInfo);
            }
            else
            {
                sessionInfo = this.replayFileManager.Session;
            }
            SetScene(sessionInfo.Scenery);
        }
    }

    public override void OnUpdate()
    {
        if (!waitForNet)
            return;
        // An empty reply is treated as no reply yet, so the action keeps waiting.
        if (string.IsNullOrEmpty(sceneFromNet))
            return;
        waitForNet = false;
        SetScene(sceneFromNet);
        sceneFromNet = string.Empty;
    }

    private void OnUdpReceived(string msg, string ip)
    {
        // Unsubscribes on the first message, so each entry takes exactly one reply whatever its
        // content.
        this.netService.OnUdpMessageReceived -= OnUdpReceived;
        sceneFromNet = msg;
    }

    private void SetScene(string sceneName)
    {
        //unload previous occlusionscene bundle
        if(!string.IsNullOrEmpty(SetOcclusionScene.lastOclusionScene))
            this.bundleService.UnloadSceneBundle(SetOcclusionScene.lastOclusionScene);


        //get the right oc scene from the bundle
        string[] scenes = this.bundleService.GetLocalizatedScenes(sceneName, LoadFromSource.Bundle);
        //check it is an OC scene
        foreach (string scene in scenes)
        {
            // The test ignores case, so names containing "_OC" also match, and the first match in
            // the returned order wins.
            if (scene.ToLowerInvariant().Contains("_oc"))
            {
                lastOclusionScene = scene;
                this.bundleService.LoadSceneBundle(scene,OnSceneLoaded);
                return;
            }
        }
        // When no scene matches, or the list is empty, the name "SimulationScene" is recorded and
        // reported without loading any bundle.
        SetOcclusionScene.lastOclusionScene = "SimulationScene";
        OnSceneLoaded();
    }

    private void OnSceneLoaded()
    {
        this.netService.SetSimulationScene(SetOcclusionScene.lastOclusionScene);

        if (this.mode.IsReplayMode())
        {
            // Only replay mode writes the chosen name back to the FSM string variable.
            this.simulationSceneName.Value = SetOcclusionScene.lastOclusionScene;
        }

        Finish();
    }
}
