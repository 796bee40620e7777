/*
 * Extends the common Babel mapping with motorcycle inputs on the BabelMotorcycle controller. It
 * adds keys, kill switch, kickstand, two brake axes, four directly copied gear buttons, the gear
 * axis split into buttons, and steer and lean axes.
 */
using Rewired;
using UnityEngine;

public class ObrirexBikeBabelControllerForRewired : AbstractBabelControllerForRewiredBase
{
    public override void GetInputsFromHardware()
    {
        base.GetInputsFromHardware();

        rewiredController.SetButtonValue("Key1", BabelInput.GetButtonValue(BabelSignal.Key1));
        rewiredController.SetButtonValue("Key2", BabelInput.GetButtonValue(BabelSignal.Ignition));

        rewiredController.SetButtonValue("KillSwitch", BabelInput.GetButtonValue(BabelSignal.KillSwitch));
        rewiredController.SetButtonValue("KickStand", BabelInput.GetButtonValue(BabelSignal.Kickstand));

        rewiredController.SetAxisValue("FrontBrake", BabelInput.GetAxisValue(BabelSignal.FrontBrake));
        rewiredController.SetAxisValue("RearBrake", BabelInput.GetAxisValue(BabelSignal.RearBrake));

        SetButton("FullGearUp", BabelSignal.FullGearUp);
        SetButton("MidGearUp", BabelSignal.MiddleGearUp);
        SetButton("MidGearDown", BabelSignal.MiddleGearDown);
        SetButton("FullGearDown", BabelSignal.FullGearDown);

        RemapGearAxisToButtons();

        // The base mapping never writes Wheel, so this call, which dispatches to the override
        // reading Steer, is its only source.
        ScaleWheelValue();
        ScaleLeanValue();
    }

    protected override void ScaleWheelValue()
    {
        float value = BabelInput.GetAxisValue(BabelSignal.Steer);
        value = MathUtils.Scale(value, 0f, 1f, -1f, 1f);
        rewiredController.SetAxisValue("Wheel", value);
    }

    void ScaleLeanValue()
    {
        float value = BabelInput.GetAxisValue(BabelSignal.Swing);
        // Lean uses the same Scale bounds as the wheel, applied to the Swing signal.
        value = MathUtils.Scale(value, 0f, 1f, -1f, 1f);
        rewiredController.SetAxisValue("Lean", value);
    }


    public override string GetControllerName()
    {
        return "BabelMotorcycle";
    }
}
