/*
 * Reshapes the wrapped service's input. The belt signal always reads pressed, Key1 reads inverted,
 * and the turn signals, emergency lights and handbrake become press-to-toggle latches. Three
 * headlight levels are stepped up and down by the next and previous light buttons. Tick updates
 * the latches and lights from the wrapped service's press edges once the service is ready, and
 * GetButton and GetAxis answer from that state. Initialize must run first because it creates both
 * dictionaries.
 */
using System.Collections.Generic;
using System.Linq;

public class PIFilter : InputServiceDecorator
{
    private readonly int[] fakedSignals =
    {
        RewiredActions.Vehicle_Belt
    };

    private readonly int[] invertedSignals = { RewiredActions.Vehicle_Key1 };

	private readonly int[] flankedSignals =
	{ 
		RewiredActions.Lights_Turn_Left_Signal, RewiredActions.Lights_Turn_Right_Signal, RewiredActions.Lights_Emergency_Lights, RewiredActions.Vehicle_Handbrake
	};

    private readonly int[] lightSignals =
    {
        RewiredActions.Lights_Sidelight, RewiredActions.Lights_Dipped_Beam_Headlights, RewiredActions.Lights_Full_Beam_Headlights
    };

    private Dictionary<int, bool> flankedDict;
    private Dictionary<int, bool> lightsDict;

    /// <summary>
    /// Gate for FlankHandbrake. It is cleared when the handbrake latch reads high and set again
    /// once the latch reads below 0.5, so the set-high branch runs once per high period.
    /// </summary>
    private bool canChange = true;
	
    public override void Initialize()
    {
        InitDictionaries();
        base.Initialize();
    }
	
    public override void Tick()
    {
        if (!decoratedService.IsServiceReady)
        {
            return;
        }

        // Toggles are applied before the lights and the handbrake: a handbrake press flips 36, and
        // the handbrake check then reads the flipped latch, so a second press releases it.
        foreach (var flankedSignal in flankedSignals)
        {
            if (IsFlankDetectedInSignal(flankedSignal))
            {
                InvertValue(flankedSignal);
            }
        }

        CheckLights();
        FlankHandbrake();
    }
	
    public override void Dispose()
    {
        flankedDict.Clear();
    }

    /// <summary>
    /// The checks run in this order, so an id in more than one list would get the first match's
    /// answer. Ids in no list pass through unchanged.
    /// </summary>
    public override bool GetButton(int actionId)
    {
        if (fakedSignals.Contains(actionId))
        {
            return true;
        }

        if (flankedSignals.Contains(actionId))
        {
            return flankedDict[actionId];
        }

        if (lightSignals.Contains(actionId))
        {
            return lightsDict[actionId];
        }

        if (invertedSignals.Contains(actionId))
        {
            return !base.GetButton(actionId);
        }

        return base.GetButton(actionId);
    }

    public override float GetAxis(int actionId)
    {
        if (flankedSignals.Contains(actionId))
        {
            // Latched ids read as a full 1 or 0 axis, so the handbrake's analog value is replaced
            // by its toggle state.
            return flankedDict[actionId] ? 1f : 0f;
        }

        return base.GetAxis(actionId);
    }
	
    private void InitDictionaries()
    {
        flankedDict = new Dictionary<int, bool>(flankedSignals.Length);
        foreach (var value in flankedSignals)
        {
            // All latches start off.
            flankedDict.Add(value, false);
        }

        lightsDict = new Dictionary<int, bool>();
        foreach (var lightSignal in lightSignals)
        {
            lightsDict.Add(lightSignal, false);
        }
    }

    private bool IsFlankDetectedInSignal(int actionId)
    {
        return GetButtonDown(actionId);
    }

    private void InvertValue(int actionId)
    {
        var newValue = !flankedDict[actionId];
        flankedDict[actionId] = newValue;
    }

    private void FlankHandbrake()
    {
        // GetAxis(36) reads the latched value through the override, not the raw axis, so this
        // tests the latch and not the lever (the lever's value would set the latch again on the
        // press that released it).
        if (GetAxis(RewiredActions.Vehicle_Handbrake) > 0.5f && canChange)
        {
            flankedDict[RewiredActions.Vehicle_Handbrake] = true;
            canChange = false;
        }

        if (GetAxis(RewiredActions.Vehicle_Handbrake) < 0.5f)
        {
            canChange = true;
        }
    }

    private void CheckLights()
    {
        // Previous is handled before next. With two lights on and both buttons pressed in one
        // frame, the second light is switched off and then on again.
        if (GetButtonDown(RewiredActions.Lights_PreviousLight))
        {
            SetPreviousLight();
        }

        if (GetButtonDown(RewiredActions.Lights_NextLight))
        {
            SetNextLight();
        }
    }

    /// <summary>
    /// Switches on the first light that is off, in the dictionary's enumeration order; if all are
    /// on, nothing changes. Starting from all off, three presses switch on three lights and a
    /// fourth press does nothing.
    /// </summary>
    private void SetNextLight()
    {
        foreach (var lightDict in lightsDict)
        {
            if (!lightsDict[lightDict.Key])
            {
                // The break follows the write at once, so the enumerator is never advanced after
                // the dictionary has changed.
                lightsDict[lightDict.Key] = true;
                break;
            }
        }
    }

    /// <summary>
    /// Switches off the last light that is on, walking a buffered copy through LINQ Reverse.
    /// Together with SetNextLight, this keeps the lit lights a leading run of the enumeration
    /// order, so next and previous act as one level up and down.
    /// </summary>
    private void SetPreviousLight()
    {
        foreach (var duty in lightsDict.Reverse())
        {
            if (lightsDict[duty.Key])
            {
                lightsDict[duty.Key] = false;
                break;
            }
        }
    }
}
