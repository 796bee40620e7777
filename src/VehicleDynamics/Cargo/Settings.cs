using System;

namespace VehicleDynamics.Cargo
{
    /// <summary>
    /// The cargo part of a vehicle's stored settings (SerializedSettings.cargoSettings).
    /// </summary>
    [Serializable]
    public class Settings
    {
    }
}
