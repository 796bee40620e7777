using TellaDor.Services;
using TellaDor.SimulatorModes;
using TellaDor.Services.Network.Messages;
using Zenject;

/// <summary>
/// Wires close and leave notices between stations: the instructor side listens for the simulator
/// closing, the simulation side relays instructor notices and raises signals.
/// </summary>
public class NetworkSessionManager : IInitializeInScene, IFinalizeInScene
{
    private ISimulatorModes simModes;
    private readonly SimClosingNetSessionSignal simClosingSingal;
    private readonly PILeavingNetSessionSignal piLeavingSingal;
    private readonly PIClosedNetSessionSignal piClosedClosedSingal;
    private INetworkMessageService netMessageService;

    public NetworkSessionManager(SimClosingNetSessionSignal simClosingSingal,
        PILeavingNetSessionSignal piLeavingSingal, PIClosedNetSessionSignal piClosedClosedSingal)
    {
        this.simClosingSingal = simClosingSingal;
        this.piLeavingSingal = piLeavingSingal;
        this.piClosedClosedSingal = piClosedClosedSingal;
    }

    [Inject]
    private void Inject(ISimulatorModes simModes, IOrchestrator orchestrator,
        INetworkMessageService netMessageService)
    {
        this.simModes = simModes;
        this.netMessageService = netMessageService;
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
    }

    private void InitHostMode()
    {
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
