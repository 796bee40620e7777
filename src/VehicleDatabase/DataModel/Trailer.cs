/*
 * A Vehicle subtype that adds nothing; its ids are what UserVehicle stores in trailersId.
 */
using System;

namespace VehicleDatabase.DataModel
{
	[Serializable]
	public class Trailer : Vehicle
	{
	}
}
