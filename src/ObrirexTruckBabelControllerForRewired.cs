/// <summary>
/// Maps the truck's hardware signals into the Rewired controller. After the base step it copies the
/// switch, door and pedal signals. It then derives six retarder buttons from five retarder switches
/// and runs the inherited helpers and the multifunction lever mapping, with RemapGearAxisToButtons
/// last. SnowPlowSimBabelControllerForRewired runs this whole method before its own.
/// </summary>
public class ObrirexTruckBabelControllerForRewired : AbstractBabelControllerForRewiredBase
{
    public override void GetInputsFromHardware()
    {
        // The base step runs first, so every write below comes after it.
        base.GetInputsFromHardware();
        rewiredController.SetButtonValue("FrontFogLights", BabelInput.GetButtonValue(BabelSignal.FrontFogLights));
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
        // The door element names differ from their signals: MainDoor takes OpenDoor1 and
        // SecondaryDoors takes OpenDoor2.
        rewiredController.SetButtonValue("MainDoor", BabelInput.GetButtonValue(BabelSignal.OpenDoor1));
        rewiredController.SetButtonValue("SecondaryDoors", BabelInput.GetButtonValue(BabelSignal.OpenDoor2));
        rewiredController.SetButtonValue("DifferentialLock", BabelInput.GetButtonValue(BabelSignal.DifferentialLock));
        rewiredController.SetButtonValue("ABS", BabelInput.GetButtonValue(BabelSignal.ABS));
        rewiredController.SetButtonValue("ASR", BabelInput.GetButtonValue(BabelSignal.ASR));

        rewiredController.SetAxisValue("Brake", BabelInput.GetAxisValue(BabelSignal.Brake));
        rewiredController.SetAxisValue("TrailerBrake", BabelInput.GetAxisValue(BabelSignal.TrailerBrake));
        rewiredController.SetAxisValue("Throttle", BabelInput.GetAxisValue(BabelSignal.Throttle));

        SetRetarder();
        ScaleWheelValue();
        SetSecuencialGears();
        SetAutomaticMode();
        SetMultifunctionLever();
        RemapGearAxisToButtons();
    }

    private void SetRetarder()
    {
        // The five retarder switches are read as a cumulative lever, where position n means
        // switches 1 to n are on and the rest are off. For such a pattern exactly one of Retarder0
        // to Retarder5 is true; for example, switches 1 and 2 on gives only Retarder2. Any other
        // pattern, such as switch 3 on alone, leaves all six false.
        rewiredController.SetButtonValue("Retarder0",	RetarderAcomplish(false, false, false, false, false));
		rewiredController.SetButtonValue("Retarder1",	RetarderAcomplish( true, false, false, false, false));
        rewiredController.SetButtonValue("Retarder2",	RetarderAcomplish( true,  true, false, false, false));
        rewiredController.SetButtonValue("Retarder3",	RetarderAcomplish( true,  true,  true, false, false));
        rewiredController.SetButtonValue("Retarder4",	RetarderAcomplish( true,  true,  true,  true, false));
        rewiredController.SetButtonValue("Retarder5",	RetarderAcomplish( true,  true,  true,  true,  true));
    }

    private bool RetarderAcomplish(bool ret1, bool ret2, bool ret3, bool ret4, bool ret5)
    {
        // True only if each of the five switches equals its expected value. The && operator stops
        // at the first mismatch, so fewer signals are read.
        return BabelInput.GetButtonValue(BabelSignal.Retarder1) == ret1 &&
               BabelInput.GetButtonValue(BabelSignal.Retarder2) == ret2 &&
               BabelInput.GetButtonValue(BabelSignal.Retarder3) == ret3 &&
               BabelInput.GetButtonValue(BabelSignal.Retarder4) == ret4 &&
               BabelInput.GetButtonValue(BabelSignal.Retarder5) == ret5;
    }

    private void SetMultifunctionLever()
    {
        // Each line hands an element name and its signal to the inherited SetButton helper.
        SetButton("MultifunctionLeverBack", BabelSignal.MultifunctionLeverBack);
        SetButton("MultifunctionLeverFront", BabelSignal.MultifunctionLeverFront);
        SetButton("MultifunctionLeverUp", BabelSignal.MultifunctionLeverUp);
        SetButton("MultifunctionLeverButton", BabelSignal.MultifunctionLeverButton);
        SetButton("MultifunctionLeverRotUp", BabelSignal.MultifunctionLeverRotUp);
        SetButton("MultifunctionLeverRotDown", BabelSignal.MultifunctionLeverRotDown);
        SetButton("MultifunctionLeverRotButton", BabelSignal.MultifunctionLeverRotButton);
    }
}
