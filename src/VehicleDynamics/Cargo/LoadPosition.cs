namespace VehicleDynamics.Cargo
{
    /// <summary>
    /// Where the load sits along one axis of the load space: Inferior is back, left or down,
    /// Superior is front, right or up.
    /// </summary>
    public enum LoadPosition
    {
        Inferior,
        Middle,
        Superior
    }
}
