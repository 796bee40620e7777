/*
 * A Unity asset that stores the propulsion type, cargo settings, a per-axis asymmetric drag
 * coefficient and whether there is a gearbox. The drag and cargo values are also exposed through
 * read-only properties.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class SerializedSettings : ScriptableObject, ISerializedSettings
    {
        public PropulsionType propulsionType;
        public Cargo.Settings cargoSettings;
        public Vector3 asimetricDragCoefficient;
        public bool hasGearbox = true;

        public Vector3 AsimetricDragCoefficient{
            get { return asimetricDragCoefficient; }
        }

        public Cargo.Settings CargoSettings{
            get { return cargoSettings; }
        }
    }
}
