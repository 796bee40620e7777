/*
 * Enables its optional objects only in instructor mode with a billboard configured, using the
 * injected simulator mode and configuration services.
 */
using TellaDor.Configuration;
using TellaDor.SimulatorModes;
using Zenject;

public class PIDescriptor : OptionalGameObjectsDescriptor
{
    [Inject] private ISimulatorModes _simMode;
    [Inject] private IConfiguration  _configuration;

    public override void Apply()
    {
        // Set on every call, so any condition passed earlier through Apply(Func) is overridden.
        condition = IsPi;
        base.Apply();
    }

    private bool IsPi()
    {
        return _simMode.IsInstructorMode() && IsInstructorWithBillboard();
    }

    private bool IsInstructorWithBillboard()
    {
        if (ObjectUtil.IsNotNull(_configuration))
        {
            // Any value other than NONE counts as a billboard; with no configuration, one is
            // assumed.
            return !_configuration.GetStrValue("Product_InstVehicle_Billboard").Equals("NONE");
        }

        return true;
    }
}
