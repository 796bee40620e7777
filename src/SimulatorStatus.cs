// Simulator status
public enum SimulatorStatus
{
    /// <summary>
    /// MainMenu is zero, so it is the default of an unset status.
    /// </summary>
    MainMenu,
    ExerciseMenu,
    ConfirmationMenu,
    Simulation
}
