/*
 * An abstract list whose entries each carry an item id, so callers can read, test and set those
 * ids from Item objects without knowing the entry type.
 */
using System.Collections.Generic;

namespace VehicleDatabase.DataModel
{
	public abstract class IdCollection<T> : ListWrapper<T>
	{
		public abstract IEnumerable<int> GetIds();

		public abstract int GetIdByIndex(int index);

		public abstract void AddIdFromItem(Item item);

		public abstract bool ExistsId(int id);

		public abstract bool SetUniqueIdFromItem(int index, Item item);

		public abstract void SetIdFromItem(int index, Item item);
	}
}
