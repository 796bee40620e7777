using System.Collections.Generic;
using System.Linq;
using System;
using System.Text.RegularExpressions;

namespace VehicleDatabase.DataModel
{
	[Serializable]
	public class DatabaseCollection<T> : ListWrapper<T> where T : Item, new()
	{
		#region Database functions

		/// <summary>
		/// Create a new item ensuring a unique id and name
		/// </summary>
		public virtual T Create()
		{
			// The new id avoids every id already in this collection; the same ids are passed again
			// as othersId, which changes nothing.
			return Create(GetIds());
		}

		/// <summary>
		/// Create a new item ensuring a unique id and name
		/// </summary>
		public T Create(IEnumerable<int> othersId)
		{
			// The item is added to the end of the list, so the new item's index is Count - 1.
			var item = new T
			{
				id = GetUniqueId(othersId),
				name = GetUniqueName()
			};
			Add(item);
			return item;
		}

		/// <summary>
		/// Duplicate an item in a specific index
		/// </summary>
		/// <param name="index">index in the list</param>
		public bool Duplicate(int index)
		{
			return Duplicate(index, GetIds());
		}

		/// <summary>
		/// Duplicate an item in a specific index
		/// </summary>
		/// <param name="index">index in the list</param>
		public bool Duplicate(int index, IEnumerable<int> othersId)
		{
			if (!IsIndexValid(index))
			{
				return false;
			}
			// The clone gets the source's values through Copy, then a fresh id and a name derived
			// from the source name, e.g. "Truck2" becomes "Truck3" or higher.
			var iElement = this[index];
			var clone = new T();
			clone.Copy(iElement);
			clone.id = GetUniqueId(othersId);
			clone.name = GetUniqueName(clone.name);
			Add(clone);
			// Add puts the clone at the end; swapping it to index + 1 places the copy right after
			// its source. When the source is the last item, start and end are the same index.
			var start = index + 1;
			var end = Count - 1;
			Swap(start, end);
			return true;
		}

		/// <summary>
		/// Find an item by name
		/// </summary>
		/// <param name="name">Item name</param>
		/// <returns>Item or null if it is not found</returns>
		public T GetByName(string name)
		{
			return this.FirstOrDefault(item => item.name == name);
		}

		public T GetById(int id)
		{
			return this.FirstOrDefault(item => item.id == id);
		}

		public IEnumerable<T> GetByIds(IEnumerable<int> ids)
		{
			// Yields null for each id that has no item, and is evaluated lazily, so results
			// reflect the list at enumeration time.
			return ids.Select(id => GetById(id));
		}

		public IEnumerable<int> GetIds()
		{
			return this.Select(item => item.id);
		}

		public T GetFirstExceptIds(IEnumerable<int> ids)
		{
			// Returns the first item whose id is not in ids, or null when every item is excluded
			// or the list is empty.
			return list.FirstOrDefault(item => ids.All(id => item.id != id));
		}

		/// <summary>
		/// Remove an item by id
		/// </summary>
		public bool RemoveById(int id)
		{
			// An unknown id gives null here, and Remove then gets null.
			var item = GetById(id);
			return Remove(item);
		}

		/// <summary>
		/// Return the index of the item with the specified id
		/// </summary>
		/// <param name="id">Item id</param>
		/// <returns>Index or -1 if the item is not found</returns>
		public int FindIndexById(int id)
		{
			return FindIndex(item => item.id == id);
		}

		#endregion

		#region Unique id and name

		/// <summary>
		/// Return a unique id
		/// </summary>
		public int GetUniqueId(IEnumerable<int> othersId)
		{
			// Returns the smallest id above 0 (the error id, UserVehicleId.Error) not used here or
			// in othersId. Example: ids {1, 3} give 2; ids {1, 2} leave the loop and give 3.
			var ids = GetIds().Concat(othersId).Append(0).ToArray();
			if (!ids.Any())
			{
				return 0;
			}
			// Among n ids at least one value in 0..n is free, so the loop returns in most cases;
			// the Max + 1 fallback covers the rest.
			for (int i = 0; i < ids.Length; i++)
			{
				var found = true;
				for (int j = 0; j < ids.Length; j++)
				{
					if (ids[j] == i)
					{
						found = false;
						break;
					}
				}
				if (found)
				{
					return i;
				}
			}
			return ids.Max() + 1;
		}

		/// <summary>
		/// Return a unique id
		/// </summary>
		public int GetUniqueId()
		{
			return GetUniqueId(Enumerable.Empty<int>());
		}

		/// <summary>
		/// Checks if the name is not already used
		/// </summary>
		public bool IsNameUnique(string name)
		{
			return this.All(item => item.name != name);
		}

		/// <summary>
		/// Returns a unique name.
		/// The name is formed with the type and a number: "MotorVehicle0"
		/// </summary>
		public string GetUniqueName()
		{
			// Starts from the type name plus "0", e.g. "Trailer0" for Trailer.
			return GetUniqueName(typeof(T).Name + "0");
		}

		/// <summary>
		/// Returns a unique name.
		/// IE. if there are objects with the names Vehicle0, Vehicle1 and Vehicle2 
		/// calling this function with name Vehicle0 would return
		/// Vehicle3
		/// </summary>
		public string GetUniqueName(string name)
		{
			// A taken name has its trailing digits raised by one and is checked again recursively
			// until free, e.g. "Car9" leads to "Car10". A taken name without trailing digits gets
			// "0" appended and is checked again the same way.
			if (!IsNameUnique(name))
			{
				var pattern = @"(\d+)$";
				var re = new Regex(pattern, RegexOptions.CultureInvariant);
				var match = re.Match(name);
				if (match.Success)
				{
					name = Regex.Replace(name, pattern, m => (Convert.ToInt32(m.Groups[1].Value) + 1).ToString());
					return GetUniqueName(name);
				}
				return GetUniqueName(name + "0");
			}
			return name;
		}

		#endregion

		public string[] NameToStringArray()
		{
			return this.Select(item => item.name).ToArray();
		}

		/// <summary>
		/// Each item is cast to TX, so every item must already be a TX or the cast throws; the same
		/// item references are shared with the new collection.
		/// </summary>
		public DatabaseCollection<TX> CastItem<TX>() where TX : Item, new ()
		{
			var col = new DatabaseCollection<TX>();
			foreach (var item in this.Cast<TX>())
			{
				col.Add(item);
			}
			return col;
		}
	}
}
