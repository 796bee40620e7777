/*
 * Bridges the Babel hardware to a Rewired custom controller. Initialize lets the base class fetch
 * the tagged controller and hook the input update event, then starts Babel. On each update,
 * GetInputsFromHardware copies signals read through BabelInput onto Rewired elements by name.
 * Dispose unhooks the event before closing Babel. Subclasses either extend the common mapping by
 * calling it first or replace it, and they pick from the protected helpers for wheel scaling and
 * gear handling.
 */
using Rewired;
using UnityEngine;
using Zenject;

public class AbstractBabelControllerForRewiredBase : CustomControllerForRewired
{

    public override void Initialize()
    {
        base.Initialize();
        // The result of InitBabel is not checked. InitBabel returns early when Babel already
        // reports an active status, so a second initialisation does not restart it.
        BabelInput.InitBabel();
    }

    public override void Dispose()
    {
        base.Dispose();
        BabelInput.CloseBabel();
    }

    public override void GetInputsFromHardware()
    {
        rewiredController.SetButtonValue("LeftBlinker", BabelInput.GetButtonValue(BabelSignal.LeftBlinker));
        rewiredController.SetButtonValue("RightBlinker", BabelInput.GetButtonValue(BabelSignal.RightBlinker));

        rewiredController.SetButtonValue("DPadDown", BabelInput.GetButtonValue(BabelSignal.DPadDown));
        rewiredController.SetButtonValue("DPadUp", BabelInput.GetButtonValue(BabelSignal.DPadUp));
        rewiredController.SetButtonValue("DPadRight", BabelInput.GetButtonValue(BabelSignal.DPadRight));
        rewiredController.SetButtonValue("DPadLeft", BabelInput.GetButtonValue(BabelSignal.DPadLeft));
        rewiredController.SetButtonValue("DPadCenter", BabelInput.GetButtonValue(BabelSignal.DPadCenter));

        rewiredController.SetButtonValue("Claxon", BabelInput.GetButtonValue(BabelSignal.Claxon));

        rewiredController.SetButtonValue("PositionLights", BabelInput.GetButtonValue(BabelSignal.PositionLights));
        rewiredController.SetButtonValue("BeamLights", BabelInput.GetButtonValue(BabelSignal.BeamLights));
        rewiredController.SetButtonValue("FullBeamLights", BabelInput.GetButtonValue(BabelSignal.FullBeamLights));

        rewiredController.SetAxisValue("Throttle", BabelInput.GetAxisValue(BabelSignal.Throttle));
        rewiredController.SetAxisValue("Clutch", BabelInput.GetAxisValue(BabelSignal.Clutch));

        // Escape is not a hardware signal: it reads true only when DPadUp and DPadDown are both
        // above 0.5 in the same update.
        rewiredController.SetButtonValue("Escape", BabelInput.GetButtonValue(BabelSignal.DPadUp) && BabelInput.GetButtonValue(BabelSignal.DPadDown));
    }

    public override string GetControllerName()
    {
        return "Babel";
    }

    protected void SetButton(string rewiredName, BabelSignal signal)
    {
        rewiredController.SetButtonValue(rewiredName, BabelInput.GetButtonValue(signal));
    }

    /// <summary>
    /// Each output is true only when both of its signals read 0.5 or less. For example, GearEnable
    /// 0 and GearUp 0 give AutomaticModeUp true, while either one at 1 gives false.
    /// </summary>
    protected void SetAutomaticMode()
    {
        rewiredController.SetButtonValue(
            "AutomaticModeUp",
            !BabelInput.GetButtonValue(BabelSignal.GearEnable) &&
            !BabelInput.GetButtonValue(BabelSignal.GearUp)
        );
        rewiredController.SetButtonValue(
            "AutomaticModeDown",
            !BabelInput.GetButtonValue(BabelSignal.GearEnable) && 
            !BabelInput.GetButtonValue(BabelSignal.GearDown)
        );
    }

    /// <summary>
    /// The raw Wheel axis goes through MathUtils.Scale with bounds 0, 1, -1, 1 before it is
    /// written. The bike subclass overrides this to read Steer instead.
    /// </summary>
    protected virtual void ScaleWheelValue()
    {
        float value = BabelInput.GetAxisValue(BabelSignal.Wheel);
        value = MathUtils.Scale(value, 0f, 1f, -1f, 1f);
        rewiredController.SetAxisValue("Wheel", value);
    }

    protected virtual void SetSecuencialGears()
    {
        rewiredController.SetButtonValue("FullGearUp",
            !BabelInput.
            GetButtonValue(BabelSignal.GearEnable) &&
            !BabelInput.GetButtonValue(BabelSignal.GearUp)
        );
        rewiredController.SetButtonValue("FullGearDown",
            !BabelInput.GetButtonValue(BabelSignal.GearEnable) &&
            !BabelInput.GetButtonValue(BabelSignal.GearDown)
        );
        // These three are inverted too: each Rewired button is pressed while its signal reads 0.5
        // or less.
        rewiredController.SetButtonValue("MidGearUp", !BabelInput.GetButtonValue(BabelSignal.GearSW_Hi));
        rewiredController.SetButtonValue("MidGearDown", !BabelInput.GetButtonValue(BabelSignal.GearSW_Lo));
        rewiredController.SetButtonValue("SecuencialGearN", !BabelInput.GetButtonValue(BabelSignal.GearNeutral));
    }

    protected void RemapGearAxisToButtons()
    {
        // Mathf.RoundToInt rounds halves to the even integer, so 2.4 selects Gear2 and 3.5 selects
        // Gear4. A result outside -1 to 8 leaves every gear button released.
        int gearAsInt = Mathf.RoundToInt(BabelInput.GetAxisValue(BabelSignal.Gear));
        bool splitterUp = BabelInput.GetButtonValue(BabelSignal.GEARSW_M);

        // The splitter pair always gets opposite values, so exactly one of them is pressed.
        rewiredController.SetButtonValue("SplitterUp", splitterUp);
        rewiredController.SetButtonValue("SplitterDown", !splitterUp);
        rewiredController.SetButtonValue("GearR1", gearAsInt == -1);
        rewiredController.SetButtonValue("GearN", gearAsInt == 0);
        rewiredController.SetButtonValue("Gear1", gearAsInt == 1);
        rewiredController.SetButtonValue("Gear2", gearAsInt == 2);
        rewiredController.SetButtonValue("Gear3", gearAsInt == 3);
        rewiredController.SetButtonValue("Gear4", gearAsInt == 4);
        rewiredController.SetButtonValue("Gear5", gearAsInt == 5);
        rewiredController.SetButtonValue("Gear6", gearAsInt == 6);
        rewiredController.SetButtonValue("Gear7", gearAsInt == 7);
        rewiredController.SetButtonValue("Gear8", gearAsInt == 8);
    }

}
