/// <summary>
/// Exposes a static, writable array holding a single executable name.
/// </summary>
public sealed class ConfigurationExternalExecutables
{
    public static string[] EXECUTABLE_NAMES = {"BabelCalibration"};
}
