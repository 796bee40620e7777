/*
 * Mutable record that pairs a TSLaneInfo with its direction, allowed vehicle types, connector and
 * id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
	public class LaneInfo {
		private TSLaneInfo _lane;
		private Vector3 _laneDirection;
		private List<TSLaneInfo.VehicleType> _allowedVehicleTypes;
		private TSLaneConnector _connector;
		private int _id;
		
		/// <summary>
		/// Copies references, not contents, so both objects share the same lane, connector and
		/// list; editing the list through one shows in the other.
		/// </summary>
		public LaneInfo(LaneInfo lane) {
			_lane = lane.Lane;
			_laneDirection = lane.LaneDirection;
			_allowedVehicleTypes = lane.AllowedVehicleTypes;
			_connector = lane.Connector;
			_id = lane.Id;
		}
		
		/// <summary>
		/// The list starts null, the connector null and the id 0, so readers must check
		/// AllowedVehicleTypes before iterating it.
		/// </summary>
		public LaneInfo() {
			_lane = new TSLaneInfo();
			_laneDirection = Vector3.zero;
			_allowedVehicleTypes = null;
		}
		
		public TSLaneInfo Lane {
			get {
				return _lane;
			}
			set {
				_lane = value;
			}
		}
		
		public Vector3 LaneDirection {
			get {
				return _laneDirection;
			}
			set {
				_laneDirection = value;
			}
		}
		
		public List<TSLaneInfo.VehicleType> AllowedVehicleTypes {
			get {
				return _allowedVehicleTypes;
			}
			set {
				_allowedVehicleTypes = value;
			}
		}
		
		public TSLaneConnector Connector {
			get {
				return _connector;
			}
			set {
				_connector = value;
			}
		}
		
		public int Id {
			get {
				return _id;
			}
			set {
				_id = value;
			}
		}
	}
}
