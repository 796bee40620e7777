namespace VehicleDynamics
{
    /// <summary>
    /// One door of a vehicle's door collection, as handed to those told that it was toggled.
    /// </summary>
    public class Door
    {
        public Door(bool isOpen)
        {
            IsOpen = isOpen;
        }

        public bool IsOpen { get; set; }
    }
}
