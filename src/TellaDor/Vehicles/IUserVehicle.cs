/*
 * Contract for the user vehicle: id, readiness, 3D model, child transform helpers, component
 * lookup, and perception, breakdown and dynamics controllers.
 */
using Perception;
using UnityEngine;
using D = VehicleDynamics;
using B = VehicleDynamics.Breakdown;

namespace TellaDor.Vehicles {
  public interface IUserVehicle {

		int Id { get; }
		bool IsReady { get; }
		void AddChild(Transform t);
		T GetComponentInVehicle<T>();
		T[] GetComponentsInVehicle<T>();
		bool IsChild(Transform t);
		GameObject Model3D { get; }
		IVehiclePerceptionController PerceptionController { get; }
		B.IBreakdownController BreakdownController { get; }
    D.IVehicle Dynamics { get; }
  }
}
