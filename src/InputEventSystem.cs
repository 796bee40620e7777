/*
 * Keeps callback lists for axis, button-pressed and button-released events of one Rewired player,
 * and forwards each Rewired event to the callbacks stored under its action id. The first callback
 * for an action registers one Rewired handler for that action and event type. Removing the last
 * callback drops the entry and unregisters the handler. The three private handlers each pass their
 * own dictionary to CallCallbacks, so the dictionaries are the only shared state. GetEventsInfo
 * reports how many callbacks each action holds.
 */
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;

public class InputEventSystem
{
    /// <summary>
    /// Each dictionary maps an action id to its callbacks. A key is added in the same step that
    /// registers the Rewired handler, and it is removed once its list is empty.
    /// </summary>
    Dictionary<int, List<Action<InputEventData>>> axisEventDic;
    Dictionary<int, List<Action<InputEventData>>> buttonPressedEventDic;
    Dictionary<int, List<Action<InputEventData>>> buttonReleasedEventDic;

    Player player;

    public InputEventSystem(Player p)
    {
        player = p;
        InitializeDictionaries();
    }

    public void SubscribeAxis(Action<InputEventData> callback, int actionId)
    {
        AddEvent(callback, actionId, InputActionEventType.AxisActiveOrJustInactive, axisEventDic, OnAxisRewiredEvent);
    }

    public void SubscribeButtonPressed(Action<InputEventData> callback, int actionId)
    {
        AddEvent(callback, actionId, InputActionEventType.ButtonJustPressed, buttonPressedEventDic, OnButtonPressedRewiredEvent);
    }

    public void SubscribeButtonReleased(Action<InputEventData> callback, int actionId)
    {
        AddEvent(callback, actionId, InputActionEventType.ButtonJustReleased, buttonReleasedEventDic, OnButtonReleasedRewiredEvent);
    }

    public void UnsubscribeAxis(Action<InputEventData> callback, int actionId)
    {
        RemoveEvent(callback, actionId, InputActionEventType.AxisActiveOrJustInactive, axisEventDic, OnAxisRewiredEvent);
    }

    public void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId)
    {
        RemoveEvent(callback, actionId, InputActionEventType.ButtonJustPressed, buttonPressedEventDic, OnButtonPressedRewiredEvent);
    }

    public void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId)
    {
        RemoveEvent(callback, actionId, InputActionEventType.ButtonJustReleased, buttonReleasedEventDic, OnButtonReleasedRewiredEvent);
    }

    private void AddEvent(Action<InputEventData> callback, int actionId, InputActionEventType actionEventType, 
                          Dictionary<int, List<Action<InputEventData>>> eventDic, Action<InputActionEventData> rewiredEvent)
    {
        // Only the first subscription for an action id registers with Rewired, so one Rewired
        // handler serves every callback for that id and event kind.
        if (!eventDic.ContainsKey(actionId))
        {
            eventDic.Add(actionId, new List<Action<InputEventData>>());
            player.AddInputEventDelegate(rewiredEvent, UpdateLoopType.Update, actionEventType, actionId);
        }
        
        // The same callback added twice is stored twice and runs twice per event. List.Remove
        // drops only one copy per unsubscribe.
        eventDic[actionId].Add(callback);
    }

    private void RemoveEvent(Action<InputEventData> callback, int actionId, InputActionEventType actionEventType, 
                             Dictionary<int, List<Action<InputEventData>>> eventDic, Action<InputActionEventData> rewiredEvent)
    {
        if (eventDic.ContainsKey(actionId))
        {
            var list = eventDic[actionId];
            // Callbacks are matched by delegate equality. A method group on the same instance
            // matches, but a new lambda does not match one subscribed earlier.
            if (list.Contains(callback))
            {
                list.Remove(callback);
                if (!list.Any())
                {
                    eventDic.Remove(actionId);
                    // The Rewired delegate is unregistered only when ReInput is ready, but the
                    // dictionary entry is removed either way.
                    if (ReInput.isReady)
                    {
                        player.RemoveInputEventDelegate(rewiredEvent, actionEventType, actionId);
                    }
                }
            }
        }
    }

    void OnAxisRewiredEvent(InputActionEventData obj)
    {
        CallCallbacks(axisEventDic, obj);
    }

    void OnButtonPressedRewiredEvent(InputActionEventData obj)
    {
        CallCallbacks(buttonPressedEventDic, obj);
    }

    void OnButtonReleasedRewiredEvent(InputActionEventData obj)
    {
        CallCallbacks(buttonReleasedEventDic, obj);
    }

    void CallCallbacks(Dictionary<int, List<Action<InputEventData>>> eventDic, InputActionEventData obj)
    {
        if (eventDic.ContainsKey(obj.actionId))
        {
            // Invoking a copy lets a callback subscribe or unsubscribe during dispatch without
            // changing the list being iterated. Callbacks removed mid-dispatch still run for this
            // event.
            var listActions = eventDic[obj.actionId].ToList();
            listActions.ForEach(callBack => callBack.Invoke(new InputEventData(obj)));
        }
    }

    public string[] GetEventsInfo()
    {
        int extraCount = 3;
        // Capacity is one line per action entry plus the three headers. For example, two axis
        // actions, one pressed action and no released actions give 3 + 3 = 6 lines.
        int arrayLenght = axisEventDic.Count + buttonPressedEventDic.Count + buttonReleasedEventDic.Count + extraCount ;
        List<string> eventInfo = new List<string>(arrayLenght);

        AddEventInfoFromEventDic(axisEventDic, eventInfo, "Axis events");
        AddEventInfoFromEventDic(buttonPressedEventDic, eventInfo, "Button Pressed events");
        AddEventInfoFromEventDic(buttonReleasedEventDic, eventInfo, "Button Released events");

        return eventInfo.ToArray();
    }

    private void AddEventInfoFromEventDic(Dictionary<int, List<Action<InputEventData>>> eventDic, List<string> eventInfo, string dicName)
    {
        //HEAD
        eventInfo.Add(dicName + ":");

        //BODY
        for (int i = 0; i < eventDic.Count; i++)
        {
            var element = eventDic.ElementAt(i);
            // Produces lines such as a tab followed by "Action:5=>2 events", in the dictionary's
            // enumeration order.
            string eventLine = "\t" + "Action:" + element.Key + "=>" + element.Value.Count + " events";
            eventInfo.Add(eventLine);
        }
    }

    private void InitializeDictionaries()
    {
        axisEventDic = new Dictionary<int, List<Action<InputEventData>>>();
        buttonPressedEventDic = new Dictionary<int, List<Action<InputEventData>>>();
        buttonReleasedEventDic = new Dictionary<int, List<Action<InputEventData>>>();
    }
}
