/*
 * Holds six sensor objects set in the inspector and exposes their readings as the properties of
 * ISensorController. SetVehiclePhysics hands the vehicle's physics to every sensor. After that,
 * FixedUpdate asks each sensor to sample on every physics step, and the properties return whatever
 * the last sample left in the sensors' fields. Before that call, nothing is sampled.
 */
using UnityEngine;

namespace VehicleDynamics.Sensor
{
    /// <summary>
    /// The vehicle's sensors, sampled every physics step once the vehicle's physics are set. The
    /// force feedback fine-tune panel reads the sensors through these fields' names.
    /// </summary>
    public class SensorController : MonoBehaviour, ISensorController, IVehiclePhysicsReliant
    {
        [SerializeField]
        private Accelerometer accelerometer;
        [SerializeField]
        private SelftAlignmentTorque selftAlignmentTorque;
        [SerializeField]
        private Vibration vibration;
        [SerializeField]
        private Rotation rotation;
        [SerializeField]
        private Speedometer speedometer;
        [SerializeField]
        private Suspension suspension;

        /// <summary>
        /// Only SetVehiclePhysics builds this array. While it is null, FixedUpdate does nothing,
        /// which is how sampling waits for the physics.
        /// </summary>
        private ISensor[] sensors;

        public Vector3 AccelerationRaw { get { return accelerometer.rawAcceleration; } }
        public Vector3 AccelerationNormalized { get { return accelerometer.normalizedAcceleration; } }

        public Vector3 RotationRaw { get { return rotation.rawRotation; } }
        public Vector3 RotationNormalized { get { return rotation.normalizedRotation; } }

        public float SelfAlignmentTorqueNormalized { get { return selftAlignmentTorque.normalizedSelfAlignment; } }

        public float EngineVibrationRaw { get { return vibration.engineVibration.rawVibration; } }
        public float EngineVibrationNormalized { get { return vibration.engineVibration.normalizedVibration; } }
        public float GroundVibrationNormalized { get { return vibration.groundVibration.normalizedVibration; } }
        public float AbsVibrationNormalized { get { return vibration.absVibration.normalizedVibration; } }

        public float SpeedNormalized { get { return speedometer.speedNormalized; } }

        public bool IsSuspensionStable { get { return suspension.isStable; } }

        /// <summary>
        /// No sensor of the vehicle measures lane departure or obstacles ahead or behind, so the
        /// warnings stay off.
        /// </summary>
        public LaneDepartureStatus LaneDepartureWarningStatus { get { return LaneDepartureStatus.Off; } }
        public CollisionWarningStatus FrontCollisionWarningStatus { get { return CollisionWarningStatus.Off; } }
        public CollisionWarningStatus RearCollisionWarningStatus { get { return CollisionWarningStatus.Off; } }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            // The array fixes the sampling order: within each physics step the accelerometer
            // samples first and the suspension last. Calling this again rebuilds the array and
            // hands the new physics to every sensor.
            sensors = new ISensor[] { accelerometer, selftAlignmentTorque, vibration, rotation, speedometer, suspension };
            foreach (var sensor in sensors)
            {
                sensor.SetVehiclePhysics(vehiclebase);
            }
        }

        private void FixedUpdate()
        {
            if (sensors == null)
            {
                return;
            }
            foreach (var sensor in sensors)
            {
                // Each property reads a field of one of these sensors, so the readings stay
                // unchanged between two physics steps.
                sensor.Sample();
            }
        }
    }
}
