/*
 * Read-only bundle of a vehicle's type, speed, length and height. The constructor sets every value
 * once, and they are stored as given, with no range checks, so zero or negative numbers pass
 * through unchanged.
 */
namespace TellaDor.Services
{
	public class TrafficVehicleData
	{
		private TSLaneInfo.VehicleType _vehicleType;
		private float _vehicleSpeed;
		private float _vehicleLength;
		private float _vehicleHeight;

		public TrafficVehicleData(TSLaneInfo.VehicleType vehicleType, float vehicleSpeed, float vehicleLength, float vehicleHeight)
		{
			_vehicleType = vehicleType;
			_vehicleSpeed = vehicleSpeed;
			_vehicleLength = vehicleLength;
			_vehicleHeight = vehicleHeight;
		}

		public TSLaneInfo.VehicleType VehicleType {
			get {
				return _vehicleType;
			}
		}

		public float VehicleSpeed {
			get {
				return _vehicleSpeed;
			}
		}

		public float VehicleLength {
			get {
				return _vehicleLength;
			}
		}

		public float VehicleHeight {
			get {
				return _vehicleHeight;
			}
		}
	}
}
