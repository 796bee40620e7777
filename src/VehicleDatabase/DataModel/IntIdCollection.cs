/*
 * An id collection whose entries are plain ints, so each entry is the id itself and an Item
 * contributes only its id field.
 */
using System;
using System.Collections.Generic;

namespace VehicleDatabase.DataModel
{
	[Serializable]
	public class IntIdCollection : IdCollection<int>
	{
		public override IEnumerable<int> GetIds()
		{
			return this;
		}

		public override int GetIdByIndex(int index)
		{
			return this[index];
		}

		public override void AddIdFromItem(Item item)
		{
			Add(item.id);
		}

		public override bool ExistsId(int id)
		{
			return Contains(id);
		}

		/// <summary>
		/// Returns whatever ListWrapper.SetUnique reports for storing item.id at the given index.
		/// </summary>
		public override bool SetUniqueIdFromItem(int index, Item item)
		{
			return SetUnique(index, item.id);
		}

		public override void SetIdFromItem(int index, Item item)
		{
			Set(index, item.id);
		}
	}
}
