namespace VehicleDynamics.Cargo
{
    /// <summary>
    /// Viscosity of a liquid cargo, as the exercise's CHARGE_VISCOSITY names it (LOW, MEDIUM,
    /// HIGH).
    /// </summary>
    public enum ViscosityMode
    {
        Low,
        Medium,
        High
    }
}
