namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Error groups the environment service reports its failures with.
    /// </summary>
    public static class ErrorCodeService
    {
        public const int SERVICE_Instanced_Twice = ErrorCodes.GROUP_SERVICES;
        public const int EXERCISE_CONFIGURATION_NULL = ErrorCodes.GROUP_ENVIRONMENT;
    }
}
