/*
 * Turns a fixed set of button signals into toggles on top of the wrapped input service. Initialize
 * builds a latch for each signal, and Tick flips a latch whenever the wrapped service reports that
 * button going down. GetButton and GetButtonUp then answer from the latch for those ids, while all
 * other ids pass through. Initialize must run before Tick or any query, because the dictionary is
 * created there.
 */
using System.Collections.Generic;
using System.Linq;

public class FlankFilter : InputServiceDecorator
{
    private readonly int[] flankedSignals =
    { 
        RewiredActions.Vehicle_Key1, RewiredActions.Lights_Sidelight, RewiredActions.Lights_Dipped_Beam_Headlights, RewiredActions.Lights_Full_Beam_Headlights,
        RewiredActions.Lights_Rear_Fog_Lamps, RewiredActions.Lights_Front_Fog_Lamps, RewiredActions.Lights_Turn_Left_Signal, RewiredActions.Lights_Turn_Right_Signal, RewiredActions.Lights_Emergency_Lights,
        RewiredActions.Vehicle_Handbrake, RewiredActions.Special_Systems_ABS, RewiredActions.Special_Systems_ASR, RewiredActions.Special_Systems_DifferentialLock, RewiredActions.Special_Systems_ESP
    };

    /// <summary>
    /// The ABS and ASR latches start on instead of off, as applied in InitDictionary.
    /// </summary>
    private readonly int[] invertedDefaultFlankedValue = new[] { RewiredActions.Special_Systems_ABS, RewiredActions.Special_Systems_ASR };
    private const bool DEFAULT_FLANKED_VALUE = false;
    private Dictionary<int, bool> flankedDict;
	
    public override void Initialize()
    {
        InitDictionary();
        base.Initialize();
    }

    public override void Dispose()
    {
        flankedDict.Clear();
    }

    public override bool GetButton(int actionId)
    {
        // Example: Lights_Sidelight starts false. The first press flips it to true, and GetButton
        // stays true after the release until the next press flips it back.
        if (flankedDict.ContainsKey(actionId))
        {
            return flankedDict[actionId];
        }

        return base.GetButton(actionId);
    }

    public override bool GetButtonUp(int actionId)
    {
        if (flankedDict.ContainsKey(actionId))
        {
            // Reports a release only when the latch is off. So the release after a switching-off
            // press counts, and the release after a switching-on press does not.
            return !flankedDict[actionId] && base.GetButtonUp(actionId);
        }

        return base.GetButtonUp(actionId);
    }

    public override void Tick()
    {
        // Skips edge detection until the wrapped service is ready, so the latches keep their
        // defaults in the meantime.
        if (!decoratedService.IsServiceReady)
        {
            return;
        }

        foreach (var flankedSignal in flankedSignals)
        {
            if (IsFlankDetectedInSignal(flankedSignal))
            {
                InvertValue(flankedSignal);
            }
        }
    }

    private bool IsFlankDetectedInSignal(int actionId)
    {
        // GetButtonDown is not overridden here, so this reads the wrapped service's press edge.
        return GetButtonDown(actionId);
    }

    private void InvertValue(int actionId)
    {
        var newValue = !flankedDict[actionId];
        flankedDict[actionId] = newValue;
    }

    private void InitDictionary()
    {
        flankedDict = new Dictionary<int, bool>(flankedSignals.Length);
        foreach (var flankedSignal in flankedSignals)
        {
            // The negated constant gives ABS and ASR a starting value of true; every other listed
            // signal starts false.
            var value = invertedDefaultFlankedValue.Contains(flankedSignal) ? ! DEFAULT_FLANKED_VALUE : DEFAULT_FLANKED_VALUE;
            flankedDict.Add(flankedSignal, value);
        }
    }
}
