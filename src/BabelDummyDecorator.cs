/// <summary>
/// Passes the wrapped controller's inputs through, then forces DPadUp pressed on every update.
/// </summary>
public class BabelDummyDecorator : CustomControllerDecorator
{
    public override void GetInputsFromHardware()
    {
        base.GetInputsFromHardware();
        rewiredController.SetButtonValue("DPadUp", true);
    }
}
