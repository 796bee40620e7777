/*
 * Turns network PI_EVENT messages into one-update button presses on the Net Rewired controller.
 * Initialize builds a map from action ids to button elements using the controller's map, then
 * registers message handlers when hosting starts, or at once if already connected. ReceiveEvent
 * marks an action in currentStatus. The next Rewired update writes those marks to the matching
 * buttons and then resets them.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using TellaDor.Services.Network;
using TellaDor.Services.Network.Messages;
using Zenject;

public class NetControllerForRewired : CustomControllerForRewired
{
    [Inject]
    private INetworkService netService;
    [Inject]
    private INetworkMessageService netMessageService;
    [Inject]
    private IInputService inputService;

    /// <summary>
    /// Built once in Initialize, so actions added to the map later are not picked up.
    /// </summary>
    private Dictionary<int, int> actionIdToButtonElementIdDict;
    private NetworkMessageID networkMessageId;

    /// <summary>
    /// Keys are the action ids seen in messages; entries are only removed by Dispose.
    /// </summary>
    private readonly Dictionary<int, bool> currentStatus = new Dictionary<int, bool>();

    private Rewired.CustomController NetCustomController
    {
        get { return rewiredController; }
    }

    public override void Initialize()
    {
        base.Initialize();
        InitMap();
        SubscribeToNet();
    }

    private void SubscribeToNet()
    {
        netService.OnHostStarted += SubscribeMessages;
        netService.OnHostStopped += UnsubscribeMessages;
        // Subscribing here handles a connection that is already up when Initialize runs.
        if (netService.IsConnected()) SubscribeMessages();
    }

    private void SubscribeMessages()
    {
        netMessageService.RegisterServerBroadcastOthers<PIEventNetMessage>(NetMessageType.PI_EVENT);
        // The returned id is kept so that UnsubscribeMessages can remove this exact handler.
        networkMessageId =
            netMessageService.RegisterClientMessageHandler<PIEventNetMessage>(NetMessageType.PI_EVENT, ReceiveEvent);
    }

    private void UnsubscribeMessages()
    {
        netMessageService.UnRegisterClientMessageHandler(networkMessageId);
        netMessageService.UnRegisterServerMessageHandler(NetMessageType.PI_EVENT);
    }

    private void InitMap()
    {
        Rewired.ControllerMap map = GetMap(NetCustomController);
        actionIdToButtonElementIdDict = CreateActionIdToButtonElementIdDict(map);
    }

    private Rewired.ControllerMap GetMap(Rewired.CustomController controller)
    {
        IEnumerable<Rewired.ControllerMap> maps = Rewired.ReInput.players.GetPlayer(GetPlayerName()).controllers.maps.GetAllMaps(Rewired.ControllerType.Custom);
        // The first custom map whose controllerId equals this controller's id is used; the
        // player's other maps are ignored.
        return maps.FirstOrDefault(map => map.controllerId == controller.id);
    }

    private Dictionary<int, int> CreateActionIdToButtonElementIdDict(Rewired.ControllerMap map)
    {
        Dictionary<int, int> result = new Dictionary<int, int>();

        foreach (Rewired.ActionElementMap buttonMap in map.ButtonMaps)
        {
            // If two button maps share an action, the later one's element wins.
            result[buttonMap.actionId] = buttonMap.elementIdentifierId;
        }

        return result;
    }

    private void ReceiveEvent(UnityEngine.Networking.MessageBase netMsg)
    {
        var typedMsg = netMsg as PIEventNetMessage;
        // Events for actions without a button in the map are dropped. A repeat before the next
        // update just sets true again.
        if (!actionIdToButtonElementIdDict.ContainsKey(typedMsg.actionId)) return;
        currentStatus[typedMsg.actionId] = true;
    }

    public override void Dispose()
    {
        base.Dispose();
        currentStatus.Clear();
    }

    public override void GetInputsFromHardware()
    {

        foreach (KeyValuePair<int, bool> entry in currentStatus)
        {
            int actionId = entry.Key;
            bool actionValue = entry.Value;
            // An action with no button in the map is not pressed.
            int elementId;
            if (actionIdToButtonElementIdDict.TryGetValue(actionId, out elementId))
            {
                NetCustomController.SetButtonValueById(elementId, actionValue);
            }
        }

        // The reset happens after the loop rather than inside it, so the dictionary is not changed
        // while it is being enumerated.
        currentStatus.SetValueToAll(false);

    }

    public override string GetControllerName()
    {
        return "Net";
    }
}
