/// <summary>
/// Copies this car's hardware button and pedal signals from BabelInput into the Rewired controller,
/// after the base class's own hardware step. Buttons go first, then the Brake and Throttle axes,
/// then four inherited helper steps in fixed order, with RemapGearAxisToButtons last.
/// </summary>
public class ObrirexCarBabelControllerForRewired : AbstractBabelControllerForRewiredBase
{
	public override void GetInputsFromHardware()
	{
		// The base step runs first, so for any element name it also sets, the values written below
		// come later and replace it.
		base.GetInputsFromHardware();
		rewiredController.SetButtonValue("FrontFogLights",	BabelInput.GetButtonValue(BabelSignal.FrontFogLights));
		rewiredController.SetButtonValue("BackFogLights", BabelInput.GetButtonValue(BabelSignal.BackFogLights));
		rewiredController.SetButtonValue("Wiper1", BabelInput.GetButtonValue(BabelSignal.Wiper1));
		rewiredController.SetButtonValue("Wiper2", BabelInput.GetButtonValue(BabelSignal.Wiper2));
		rewiredController.SetButtonValue("Wiper3", BabelInput.GetButtonValue(BabelSignal.Wiper3));
		rewiredController.SetButtonValue("Water", BabelInput.GetButtonValue(BabelSignal.Water));
		rewiredController.SetButtonValue("Key1", BabelInput.GetButtonValue(BabelSignal.Key1));
		rewiredController.SetButtonValue("Key2", BabelInput.GetButtonValue(BabelSignal.Key2));
		rewiredController.SetButtonValue("Warning", BabelInput.GetButtonValue(BabelSignal.Warning));
		rewiredController.SetButtonValue("HandBrake", BabelInput.GetButtonValue(BabelSignal.HandBrake));
		rewiredController.SetButtonValue("Belt", BabelInput.GetButtonValue(BabelSignal.Belt));
		rewiredController.SetButtonValue("DifferentialLock", BabelInput.GetButtonValue(BabelSignal.DifferentialLock));
		rewiredController.SetButtonValue("ABS", BabelInput.GetButtonValue(BabelSignal.ABS));
		rewiredController.SetButtonValue("ASR", BabelInput.GetButtonValue(BabelSignal.ASR));

		rewiredController.SetAxisValue("Brake", BabelInput.GetAxisValue(BabelSignal.Brake));
		rewiredController.SetAxisValue("Throttle", BabelInput.GetAxisValue(BabelSignal.Throttle));
		ScaleWheelValue();
		SetSecuencialGears();
		SetAutomaticMode();
		RemapGearAxisToButtons();
	}
}
