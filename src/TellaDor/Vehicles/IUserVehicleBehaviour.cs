/*
 * Contracts for behaviours updated on the vehicle and for objects handed the user vehicle.
 */
using UnityEngine;

namespace TellaDor.Vehicles {
public interface IUserVehicleBehaviour {
	void Update();
}

public interface IUserVehicleReliant {
	void SetUserVehicle(IUserVehicle userVehicle);
}
}
