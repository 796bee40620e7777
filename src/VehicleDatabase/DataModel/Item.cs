/*
 * The base record for database entries: a name and an int id, which can be copied from another
 * Item and printed as both fields.
 */
using System;

namespace VehicleDatabase.DataModel
{
	[Serializable]
	public class Item
	{
		public string name;
		public int id;

		public virtual void Copy<T>(T other) where T : Item
		{
			id = other.id;
			name = other.name;
		}

		public override string ToString()
		{
			return string.Format("Id: {0:d} Name: {1}", id, name);
		}
	}
}
