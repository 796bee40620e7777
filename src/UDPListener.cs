/*
 * Answers UDP queries from the network service. While the scene is active it is subscribed to
 * OnUdpMessageReceived, and any message containing SCENARIO gets a reply with the current
 * exercise's SCENARIO parameter, sent to the sender's address.
 */
using System;
using System.Net.Sockets;
using TellaDor.Services;

public class UDPListener : IInitializeInScene, IFinalizeInScene
{
    private INetworkService netService;
    private IContextService context;

    public UDPListener()
    {
    }

    /// <summary>
    /// Zenject calls this injection method after construction; it stores the services and hands
    /// this instance to the orchestrator's initialize and finalize subscriptions.
    /// </summary>
    [Zenject.Inject]
    void InitListener(IOrchestrator orchestrator, INetworkService netService, IContextService context)
    {
        this.netService = netService;
        this.context = context;
        SubscribeToFlow(orchestrator);
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
        orchestrator.SubscribeFinalizeInScene(this);
    }

    public void InitializeInScene()
    {
        netService.OnUdpMessageReceived += OnReceived;
    }

    public void FinalizeInScene()
    {
        netService.OnUdpMessageReceived -= OnReceived;
    }

    void OnReceived(string msg, string ip)
    {
        // Contains is a case-sensitive substring test, so SCENARIO may appear anywhere in the
        // message.
        if (msg.Contains("SCENARIO"))
        {
            netService.SendUdpMessage(context.CurrentExerciseParameteres["SCENARIO"], ip);
        }
    }
}
