namespace VehicleDynamics.Breakdown
{
    /// <summary>
    /// One breakdown a vehicle can suffer, and whether it is in force.
    /// </summary>
    public class Breakdown
    {
        public Breakdown(Id id)
        {
            Id = id;
        }

        public Id Id { get; private set; }

        public bool IsBrokenDown { get; set; }
    }
}
