/// <summary>
/// Extends the truck mapping with snow plow controls. The full truck step, including its retarder,
/// lever and gear helpers, runs first. Then eleven blade, salt and light signals are copied into
/// Rewired buttons with the same names as the signals.
/// </summary>
public class SnowPlowSimBabelControllerForRewired : ObrirexTruckBabelControllerForRewired
{
    public override void GetInputsFromHardware()
    {
        // These writes come after the truck step, so they replace any button of the same name that
        // it set.
        base.GetInputsFromHardware();

        rewiredController.SetButtonValue("UpBlade",						BabelInput.GetButtonValue(BabelSignal.UpBlade));
        rewiredController.SetButtonValue("DownBlade",					BabelInput.GetButtonValue(BabelSignal.DownBlade));
        rewiredController.SetButtonValue("TurnLeftBladeToTheLeft",		BabelInput.GetButtonValue(BabelSignal.TurnLeftBladeToTheLeft));
        rewiredController.SetButtonValue("TurnLeftBladeToTheRight",		BabelInput.GetButtonValue(BabelSignal.TurnLeftBladeToTheRight));
        rewiredController.SetButtonValue("TurnRightBladeToTheLeft",		BabelInput.GetButtonValue(BabelSignal.TurnRightBladeToTheLeft));
        rewiredController.SetButtonValue("TurnRightBladeToTheRight",		BabelInput.GetButtonValue(BabelSignal.TurnRightBladeToTheRight));
        rewiredController.SetButtonValue("BladeControl",				BabelInput.GetButtonValue(BabelSignal.BladeControl));
        rewiredController.SetButtonValue("FloatingMode",				BabelInput.GetButtonValue(BabelSignal.FloatingMode));
        rewiredController.SetButtonValue("SaltControl"	,				BabelInput.GetButtonValue(BabelSignal.SaltControl));
        rewiredController.SetButtonValue("SnowplowRotaryLights",		BabelInput.GetButtonValue(BabelSignal.SnowplowRotaryLights));
        rewiredController.SetButtonValue("SnowplowEmergencyLights",		BabelInput.GetButtonValue(BabelSignal.SnowplowEmergencyLights));
		
    }
}
