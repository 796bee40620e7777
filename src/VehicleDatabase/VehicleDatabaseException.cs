/*
 * The exception the data model throws for type mismatches and reads of unwritten variables.
 */
using System;

namespace VehicleDatabase
{
	public class VehicleDatabaseException : Exception
	{
		public VehicleDatabaseException(string msg)
			: base(msg)
		{
		}
	}
}
