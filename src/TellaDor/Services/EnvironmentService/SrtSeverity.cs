namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Error codes within the groups of ErrorCodeService: a second instance, and a missing
    /// exercise configuration.
    /// </summary>
    public static class SrtSeverity
    {
        public const int Error = ErrorCodes.CODE_SERVICES_INSTANCED_TWICE;
        public const int SysError = ErrorCodes.CODE_ENVIRONMENT_EXERCISECONFIG_NULL;
    }
}
