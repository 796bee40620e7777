namespace VehicleDynamics.Breakdown
{
    /// <summary>
    /// The suspension failure, a breakdown of its own type so that the suspension's handlers can
    /// tell it from the others.
    /// </summary>
    public class SuspensionFailure : Breakdown
    {
        public SuspensionFailure() : base(Id.SuspensionFailure)
        {
        }
    }
}
