/*
 * Event argument that carries one vehicle's data, a distance and a node, and is used as the
 * payload of events such as VehicleBehind. Everything is fixed at construction except the
 * emergency flag.
 */
using System;

namespace TellaDor.Services
{
	public class VehicleAroundEventsArg : EventArgs
	{
		private TrafficVehicleData _trafficVehicleData;
		private float _distance;
		private TSPoints _node;
		private bool _isEmergencyCar;

		public VehicleAroundEventsArg(TrafficVehicleData trafficVehicleData, float distance, TSPoints node, bool isEmergencyCar)
		{
			_trafficVehicleData = trafficVehicleData;
			_distance = distance;
			_node = node;
			_isEmergencyCar = isEmergencyCar;
		}
		
		public TrafficVehicleData TrafficVehicleData {
			get {
				return _trafficVehicleData;
			}
		}
		
		public float Distance {
			get {
				return _distance;
			}
		}

		public TSPoints Node {
			get {
				return _node;
			}
		}
		
		/// <summary>
		/// This is the only settable member. A handler that changes it alters what later handlers
		/// see on the same argument object.
		/// </summary>
		public bool IsEmergencyCar {
			get {
				return _isEmergencyCar;
			}
			set {
				_isEmergencyCar = value;
			}
		}
	}
}
