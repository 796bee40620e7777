/*
 * A user-defined vehicle made of per-variable values, a key, one motor vehicle id and an ordered
 * list of trailer ids, all of which Copy duplicates.
 */
using System;

namespace VehicleDatabase.DataModel
{
	[Serializable]
	public class UserVehicle : ItemWithVariables
	{
		public string key;
		public int motorVehicleId;
		public IntIdCollection trailersId = new IntIdCollection();

		public void AddTrailer(int id)
		{
			trailersId.Add(id);
		}

		/// <summary>
		/// Takes a position in trailersId, not a trailer id.
		/// </summary>
		public void RemoveTrailer(int index)
		{
			trailersId.RemoveAt(index);
		}

		public override void Copy<T>(T o)
		{
			base.Copy(o);
			var userVehicle = o as UserVehicle;
			key = userVehicle.key;
			motorVehicleId = userVehicle.motorVehicleId;
			trailersId.CopyFrom(userVehicle.trailersId);
		}
	}
}
