namespace VehicleDynamics
{
    /// <summary>
    /// The Rewired actions of the driving-dynamics tools: the one that cycles the telemetry panels
    /// is the dynamics info action.
    /// </summary>
    public enum RacingInput
    {
        ChangeTelemetry = RewiredActions.Debug_ShowDynamicsInfo
    }
}
