using TellaDor;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using TellaDor.Services.Network.Messages;
using Zenject;

/// <summary>
/// Wires close and leave notices between stations: the instructor side listens for the simulator
/// closing, the simulation side announces its session while the scene lasts, relays instructor
/// notices and raises signals.
/// </summary>
public class NetworkSessionManager : IInitializeInScene, IFinalizeInScene
{
    private ISimulatorModes simModes;
    private readonly SimClosingNetSessionSignal simClosingSingal;
    private readonly PILeavingNetSessionSignal piLeavingSingal;
    private readonly PIClosedNetSessionSignal piClosedClosedSingal;
    private INetworkMessageService netMessageService;
    private INetworkService netService;
    private IContextService contextService;

    public NetworkSessionManager(SimClosingNetSessionSignal simClosingSingal,
        PILeavingNetSessionSignal piLeavingSingal, PIClosedNetSessionSignal piClosedClosedSingal)
    {
        this.simClosingSingal = simClosingSingal;
        this.piLeavingSingal = piLeavingSingal;
        this.piClosedClosedSingal = piClosedClosedSingal;
    }

    [Inject]
    private void Inject(ISimulatorModes simModes, IOrchestrator orchestrator,
        INetworkMessageService netMessageService, INetworkService netService, IContextService contextService)
    {
        this.simModes = simModes;
        this.netMessageService = netMessageService;
        this.netService = netService;
        this.contextService = contextService;
        SubscribeToFlow(orchestrator);
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
        orchestrator.SubscribeFinalizeInScene(this);
    }

    public void InitializeInScene()
    {
        // Both checks run independently, so a scene that reports both modes sets up both sides.
        if (simModes.IsInstructorMode())
        {
            InitClientMode();
        }

        if (simModes.IsSimulationMode())
        {
            InitHostMode();
        }
    }

    public void FinalizeInScene()
    {
        if (simModes.IsInstructorMode())
        {
            // Sent only by the instructor side; the host relays it and raises the PI closed signal.
            netMessageService.ClientSendMessageToServer(NetMessageType.PI_CLOSED);
        }
        if (simModes.IsSimulationMode())
        {
            // The session ends: the instructor stations drop it once it is no longer announced,
            // and those in it are told (the host relays the notice, their simulator closing signal).
            netService.StopDiscovery();
            netMessageService.ClientSendMessageToServer(NetMessageType.SIM_CLOSE_SESSION);
        }
    }

    /// <summary>
    /// Announces this simulator's session to the instructor stations (the network discovery): its
    /// student, the session's status and the simulator's serial number.
    /// </summary>
    private void InitHostMode()
    {
        IStudent student = contextService.CurrentStudent;
        netService.StartDiscovery(student == null ? null : student.Name, contextService.GetVariableValue<string>(ContextParamKeys.PARAM_SESSION_STATUS),
            contextService.GetVariableValue<string>(ContextParamKeys.PARAM_SIM_SERIAL_NUMBER));
        // Relaying is registered for all three types, but this side only raises signals for the
        // first two.
        netMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.PI_LEAVING_SESSION);
        netMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.PI_CLOSED);
        netMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.SIM_CLOSE_SESSION);

        netMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.PI_LEAVING_SESSION,
            OnPILeaving);
        netMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.PI_CLOSED, OnPIClosed);
    }

    private void OnPILeaving(BaseNetMessage message)
    {
        piLeavingSingal.Fire();
    }
    
    private void OnPIClosed(BaseNetMessage message)
    {
        piClosedClosedSingal.Fire();
    }

    private void InitClientMode()
    {
        netMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.SIM_CLOSE_SESSION,
            OnSimClosing);
    }

    private void OnSimClosing(BaseNetMessage message)
    {
        simClosingSingal.Fire();
    }
}
