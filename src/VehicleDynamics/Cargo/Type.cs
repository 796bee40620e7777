namespace VehicleDynamics.Cargo
{
    /// <summary>
    /// What a cargo holds: solid goods, or a liquid whose viscosity sets how it moves.
    /// </summary>
    public enum Type
    {
        Solid,
        Liquid
    }
}
