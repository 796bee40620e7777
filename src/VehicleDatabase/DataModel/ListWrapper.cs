using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VehicleDatabase.DataModel
{
	/// <summary>
	/// A serialisable list that the database collections derive from: list access by index plus the
	/// unique-add, set, swap and copy operations the collections build on.
	/// </summary>
	[Serializable]
	public class ListWrapper<T> : IEnumerable<T>
	{
		[SerializeField]
		protected List<T> list = new List<T>();

		public T this[int index]
		{
			get { return list[index]; }
			set { list[index] = value; }
		}

		public int Count
		{
			get { return list.Count; }
		}

		public bool IsEmpty()
		{
			return list.Count == 0;
		}

		public bool IsIndexValid(int index)
		{
			return index >= 0 && index < list.Count;
		}

		public void Add(T item)
		{
			list.Add(item);
		}

		/// <summary>
		/// Adds the item only when the list does not hold it yet; returns whether it was added.
		/// </summary>
		public bool AddUnique(T item)
		{
			if (list.Contains(item))
			{
				return false;
			}
			list.Add(item);
			return true;
		}

		public void Set(int index, T item)
		{
			list[index] = item;
		}

		/// <summary>
		/// Writes the item at index only when no entry holds it yet; returns whether it was written.
		/// </summary>
		public bool SetUnique(int index, T item)
		{
			if (list.Contains(item))
			{
				return false;
			}
			list[index] = item;
			return true;
		}

		public bool Contains(T item)
		{
			return list.Contains(item);
		}

		public bool Remove(T item)
		{
			return list.Remove(item);
		}

		/// <summary>
		/// Removes every occurrence of the item; returns how many were removed.
		/// </summary>
		public int RemoveAll(T item)
		{
			return list.RemoveAll(x => EqualityComparer<T>.Default.Equals(x, item));
		}

		public void RemoveAt(int index)
		{
			list.RemoveAt(index);
		}

		public void Clear()
		{
			list.Clear();
		}

		public int FindIndex(Predicate<T> match)
		{
			return list.FindIndex(match);
		}

		public void Swap(int first, int second)
		{
			var item = list[first];
			list[first] = list[second];
			list[second] = item;
		}

		public void ForEach(Action<T> action)
		{
			list.ForEach(action);
		}

		/// <summary>
		/// Replaces the content with the other list's entries (the same references).
		/// </summary>
		public virtual void CopyFrom(ListWrapper<T> other)
		{
			list.Clear();
			list.AddRange(other.list);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
