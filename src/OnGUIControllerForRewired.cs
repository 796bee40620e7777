/*
 * Lets GUI code inject actions by name. SetAction stores values, and each Rewired update writes
 * every stored axis and button to the element named after its action. Instance is set in
 * Initialize, so it is null before then and afterwards points to the last instance initialised.
 */
using System.Collections.Generic;
using Rewired;

public class OnGUIControllerForRewired : CustomControllerForRewired
{
    static OnGUIControllerForRewired instance;
    public static OnGUIControllerForRewired Instance { get { return instance; } }

    readonly Dictionary<InputAction, float> currentAxisStatus = new Dictionary<InputAction, float>();
    readonly Dictionary<InputAction, bool> currentButtonsStatus = new Dictionary<InputAction, bool>();

    public override void Initialize()
    {
        base.Initialize();
        instance = this;
    }

    public void SetAction(InputAction action, float value)
    {
        currentAxisStatus[action] = value;
    }
    public void SetAction(InputAction action, bool value)
    {
        currentButtonsStatus[action] = value;
    }

    public override void GetInputsFromHardware()
    {

        foreach (KeyValuePair<InputAction, float> kv in currentAxisStatus)
        {
            rewiredController.SetAxisValue(kv.Key.name, kv.Value);
        }

        foreach (KeyValuePair<InputAction, bool> kv in currentButtonsStatus)
        {
            rewiredController.SetButtonValue(kv.Key.name, kv.Value);
        }

        // Only buttons are reset after writing; axis values keep being applied on each update
        // until SetAction changes them.
        currentButtonsStatus.SetValueToAll(false);
    }

    public override string GetControllerName()
    {
        return "OnGUI";
    }
}
