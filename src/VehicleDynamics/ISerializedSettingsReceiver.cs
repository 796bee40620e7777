/*
 * Implemented by parts that receive an ISerializedSettings bundle through ApplySettings.
 */
namespace VehicleDynamics
{
    public interface ISerializedSettingsReceiver
    {
        void ApplySettings(ISerializedSettings settings);
    }
}
