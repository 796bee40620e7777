using UnityEngine;

namespace VehicleDatabase.DataModel
{
	/// <summary>
	/// Item that stores a variable collection
	/// i.e: Vehicles and trailers have their own values for each variable defined
	/// </summary>
	public class ItemWithVariables : Item
	{
		public VariableValues values;

		public ItemWithVariables()
		{
			values = new VariableValues();
		}

		/// <summary>
		/// The cast yields null when o is not an ItemWithVariables, and reading its values then
		/// throws.
		/// </summary>
		public override void Copy<T>(T o)
		{
			base.Copy(o);
			var itemWithVariables = o as ItemWithVariables;
			// Values are copied into the existing collection, so the copy owns its own Variable
			// instances.
			values.CopyFrom(itemWithVariables.values);
		}
	}
}
