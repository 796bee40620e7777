/*
 * Maps the lift simulator's Babel inputs onto the BabelLift Rewired controller. It replaces the
 * base mapping instead of extending it, so only the elements written here change on each update.
 * Several Rewired names are fed from different signals: FullBeamLights from LiftLights, Key2 from
 * Ignition and the Clutch axis from LowGas. Fork levers from two sets are merged into single axes,
 * and the gear selector becomes three buttons.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Rendering;

public class LiftSimBabelControllerForRewired : AbstractBabelControllerForRewiredBase
{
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
        rewiredController.SetButtonValue("FullBeamLights", BabelInput.GetButtonValue(BabelSignal.LiftLights));
        rewiredController.SetButtonValue("Belt", BabelInput.GetButtonValue(BabelSignal.Belt));

        bool turtleMode = !BabelInput.GetButtonValue(BabelSignal.TurtleMode);    //We need to invert this signal because turtleMode is true when signal is off
        float throttle = BabelInput.GetAxisValue(BabelSignal.Throttle);

        rewiredController.SetButtonValue("TurtleMode", turtleMode);
        rewiredController.SetAxisValue("Throttle", throttle);

        // Brake is read as an analog axis here, unlike the button reads above.
        rewiredController.SetAxisValue("Brake", BabelInput.GetAxisValue(BabelSignal.Brake));

        rewiredController.SetButtonValue("Escape", BabelInput.GetButtonValue(BabelSignal.DPadUp) && BabelInput.GetButtonValue(BabelSignal.DPadDown));
        rewiredController.SetButtonValue("Key1", BabelInput.GetButtonValue(BabelSignal.Key1));
        rewiredController.SetButtonValue("Key2", BabelInput.GetButtonValue(BabelSignal.Ignition));
        rewiredController.SetAxisValue("Clutch", BabelInput.GetAxisValue(BabelSignal.LowGas));

        rewiredController.SetButtonValue("WaBrake", BabelInput.GetButtonValue(BabelSignal.WaBrake));
        rewiredController.SetButtonValue("RotaryLights", BabelInput.GetButtonValue(BabelSignal.RotaryLights));
        rewiredController.SetButtonValue("AccesorieControl1", BabelInput.GetButtonValue(BabelSignal.AccesorieControl1));

        // The three helpers run after the direct reads. ScaleWheelValue is the base version
        // reading Wheel, and SetSecuencialGears resolves to the override below.
        SetForkInputs();

        ScaleWheelValue();
        SetSecuencialGears();
    }

    private void SetForkInputs()
    {
        float AliftValue = 0f;
        float RliftValue = 0f;

        AliftValue = BabelInput.GetAxisValue(BabelSignal.ForkLift);
        RliftValue = BabelInput.GetAxisValue(BabelSignal.RetractableForkLift);
        // Lift, tilt and side shift take whichever of the two fork sets is deflected further from
        // centre after scaling, so either set can drive them. Forward shift follows the retractable
        // lever only: set 1's HORQEXT1 is the accessory control button.
        rewiredController.SetAxisValue("Lift", GetMax(AliftValue, RliftValue));

        AliftValue = BabelInput.GetAxisValue(BabelSignal.ForkTilt);
        RliftValue = BabelInput.GetAxisValue(BabelSignal.RetractableForkTilt);
        rewiredController.SetAxisValue("Tilt", GetMax(AliftValue, RliftValue));

        AliftValue = BabelInput.GetAxisValue(BabelSignal.ForkSideShift);
        RliftValue = BabelInput.GetAxisValue(BabelSignal.RetractableForkSideShift);
        rewiredController.SetAxisValue("SideShift", GetMax(AliftValue, RliftValue));


        AliftValue = BabelInput.GetAxisValue(BabelSignal.AccesorieControl1);
        RliftValue = BabelInput.GetAxisValue(BabelSignal.RetractableForkForwardShift);
        rewiredController.SetAxisValue("ForwardShift", ScaleVal(RliftValue));
    }

    /// <summary>
    /// Both inputs are scaled first and the one with the larger magnitude wins: a scaled -0.8
    /// against 0.6 returns -0.8. On equal magnitude the second argument, the retractable lever, is
    /// returned.
    /// </summary>
    private float GetMax(float alift, float dlift)
    {
        float lifta = ScaleVal(alift);
        float liftd = ScaleVal(dlift);
        return Mathf.Abs(lifta) > Mathf.Abs(liftd) ? lifta : liftd;
    }

    /// <summary>
    /// Unlike the base version, the signals are not inverted. D and R pressed together set both
    /// automatic-mode buttons and release GearN; with neither pressed, only GearN is set.
    /// </summary>
    protected override void SetSecuencialGears()
    {
        bool gearD = BabelInput.GetButtonValue(BabelSignal.Gear_D);
        bool gearR = BabelInput.GetButtonValue(BabelSignal.Gear_R);

        rewiredController.SetButtonValue("AutomaticModeUp", gearD);
        rewiredController.SetButtonValue("AutomaticModeDown", gearR);
        rewiredController.SetButtonValue("GearN", !gearD && !gearR);

    }

    public override string GetControllerName()
    {
        // Logs on each call. In the shown code that happens once, when Initialize looks up the
        // tagged controller.
        Debug.Log("Getting BabelLift controller name");
        return "BabelLift";
    }

    /// <summary>
    /// Uses the same MathUtils.Scale bounds as the wheel (0, 1, -1, 1), so the fork axes follow the
    /// wheel's scaling.
    /// </summary>
    private float ScaleVal(float val)
    {
        float value = MathUtils.Scale(val, 0f, 1f, -1f, 1f);
        return value;
    }
}
