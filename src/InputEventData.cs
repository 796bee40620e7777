/*
 * Wraps a Rewired action event so callers read its action name, id, button state, axis value and
 * event type through these getters rather than through the Rewired struct.
 */
using Rewired;

public struct InputEventData
{
    InputActionEventData rewiredInputEventData;

    public InputEventData(InputActionEventData obj)
    {
        rewiredInputEventData = obj;
    }

    public string GetActionName()
    {
        return rewiredInputEventData.actionName;
    }

    public int GetActionId()
    {
        return rewiredInputEventData.actionId;
    }

    public bool GetButton()
    {
        return rewiredInputEventData.GetButton();
    }

    public float GetAxis()
    {
        return rewiredInputEventData.GetAxis();
    }

    public string GetEventType()
    {
        return rewiredInputEventData.eventType.ToString();
    }
}
