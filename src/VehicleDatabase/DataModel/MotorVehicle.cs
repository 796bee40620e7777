/*
 * A Vehicle subtype with no members of its own; all its data and copying come from Vehicle.
 */
using System;

namespace VehicleDatabase.DataModel
{
	[Serializable]
	public class MotorVehicle : Vehicle
	{
	}
}
