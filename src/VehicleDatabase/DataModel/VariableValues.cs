/*
 * Stores the Variable values of one holder, one per definition id, and routes all typed access
 * through private generic helpers. A write by definition finds the value or creates it with the
 * definition's type, checks the static value type, then applies a setter. A read looks the value
 * up and checks its type before calling a getter. A type mismatch, or a definition read that was
 * never written, throws VehicleDatabaseException. The class also implements IdCollection so
 * definitions can manage the list as Items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VehicleDatabase.DataModel
{
	[Serializable]
	public class VariableValues : IdCollection<Variable>
	{
		public Variable GetByDefinition(VariableDefinition definition)
		{
			return GetById(definition.id);
		}

		public Variable GetById(int id)
		{
			return this.FirstOrDefault(var => var.Id == id);
		}

		/// <summary>
		/// The new value starts at its type's defaults; SetType also sets varType, which the
		/// Variable(int) constructor leaves at Float.
		/// </summary>
		public Variable Create(VariableDefinition definition)
		{
			var item = new Variable(definition.id);
			item.SetType(definition.VarType);
			AddUnique(item);
			return item;
		}

		/// <summary>
		/// Missing ids are ignored, so retyping a definition only touches holders that already hold
		/// a value for it.
		/// </summary>
		public void SetType(int id, VariableDefinition.VariableType varType)
		{
			if (Exists(id))
			{
				var item = GetById(id);
				item.SetType(varType);
			}
		}

		#region Write

		/// <summary>
		/// Each typed overload only supplies a setter for one field; type checking and creation
		/// happen in the private Write helpers.
		/// </summary>
		public void Write(VariableDefinition definition, int value)
		{
			Action<Variable, int> setAction = (v, x) => v.IntValue = x;
			Write(definition, setAction, value);
		}

		public void Write(Variable var, int value)
		{
			Action<Variable, int> setAction = (v, x) => v.IntValue = x;
			Write(var, setAction, value);
		}

		public void Write(VariableDefinition definition, float value)
		{
			Action<Variable, float> setAction = (v, x) => v.FloatValue = x;
			Write(definition, setAction, value);
		}

		public void Write(Variable var, float value)
		{
			Action<Variable, float> setAction = (v, x) => v.FloatValue = x;
			Write(var, setAction, value);
		}

		public void Write(VariableDefinition definition, string value)
		{
			Action<Variable, string> setAction = (v, x) => v.StringValue = x;
			Write(definition, setAction, value);
		}

		public void Write(Variable var, string value)
		{
			Action<Variable, string> setAction = (v, x) => v.StringValue = x;
			Write(var, setAction, value);
		}

		public void Write(VariableDefinition definition, bool value)
		{
			Action<Variable, bool> setAction = (v, x) => v.BoolValue = x;
			Write(definition, setAction, value);
		}

		public void Write(Variable var, bool value)
		{
			Action<Variable, bool> setAction = (v, x) => v.BoolValue = x;
			Write(var, setAction, value);
		}

		public void Write(VariableDefinition definition, UnityEngine.Object value)
		{
			Action<Variable, UnityEngine.Object> setAction = (v, x) => v.ObjectValue = x;
			Write(definition, setAction, value);
		}

		public void Write(Variable var, UnityEngine.Object value)
		{
			Action<Variable, UnityEngine.Object> setAction = (v, x) => v.ObjectValue = x;
			Write(var, setAction, value);
		}

		/// <summary>
		/// Makes sure a value exists for the definition without setting any field. Because T is
		/// object, CheckType passes only for Tag definitions, so other types throw after Create has
		/// already run.
		/// </summary>
		public void Write(VariableDefinition definition)
		{
			Write<object>(definition, null, null);
		}

		private void Write<T>(VariableDefinition definition, Action<Variable, T> setAction, T value)
		{
			// The lookup comes first, so an existing value keeps its data; only a missing one is
			// created with defaults.
			var var = GetByDefinition(definition) ?? Create(definition);
			Write(var, setAction, value);
		}

		private void Write<T>(Variable var, Action<Variable, T> setAction, T value)
		{
			// The check runs before the setter, so a mismatched write throws and leaves the stored
			// value unchanged.
			var.CheckType(value);
			if (setAction != null)
			{
				setAction(var, value);
			}
		}

		#endregion

		#region Exists

		public bool Exists(VariableDefinition definition)
		{
			return Exists(definition.id);
		}

		public bool Exists(int id)
		{
			return this.Any(value => value.Id == id);
		}

		#endregion

		#region Read

		/// <summary>
		/// An unknown id yields a null Variable that the Read helper dereferences; only the
		/// definition overloads report a missing value with VehicleDatabaseException.
		/// </summary>
		public int ReadInt(int variableId)
		{
			return ReadInt(GetById(variableId));
		}

		public int ReadInt(Variable var)
		{
			Func<Variable, int> getValue = x => x.IntValue;
			return Read(var, getValue);
		}

		public int ReadInt(VariableDefinition definition)
		{
			Func<Variable, int> getValue = x => x.IntValue;
			return Read(definition, getValue);
		}

		public float ReadFloat(int variableId)
		{
			return ReadFloat(GetById(variableId));
		}

		public float ReadFloat(Variable var)
		{
			Func<Variable, float> getValue = x => x.FloatValue;
			return Read(var, getValue);
		}

		public float ReadFloat(VariableDefinition definition)
		{
			Func<Variable, float> getValue = x => x.FloatValue;
			return Read(definition, getValue);
		}

		public string ReadString(int variableId)
		{
			return ReadString(GetById(variableId));
		}

		public string ReadString(Variable var)
		{
			Func<Variable, string> getValue = x => x.StringValue;
			return Read(var, getValue);
		}

		public string ReadString(VariableDefinition definition)
		{
			Func<Variable, string> getValue = x => x.StringValue;
			return Read(definition, getValue);
		}

		public bool ReadBool(int variableId)
		{
			return ReadBool(GetById(variableId));
		}

		public bool ReadBool(Variable var)
		{
			Func<Variable, bool> getValue = x => x.BoolValue;
			return Read(var, getValue);
		}

		public bool ReadBool(VariableDefinition definition)
		{
			Func<Variable, bool> getValue = x => x.BoolValue;
			return Read(definition, getValue);
		}

		public UnityEngine.Object ReadObject(int variableId)
		{
			return ReadObject(GetById(variableId));
		}

		public UnityEngine.Object ReadObject(Variable var)
		{
			Func<Variable, UnityEngine.Object> getValue = x => x.ObjectValue;
			return Read(var, getValue);
		}

		public UnityEngine.Object ReadObject(VariableDefinition definition)
		{
			Func<Variable, UnityEngine.Object> getValue = x => x.ObjectValue;
			return Read(definition, getValue);
		}

		/// <summary>
		/// A missing value is an error here rather than a default; for example, ReadInt on a
		/// definition never written throws with the definition's ToString text.
		/// </summary>
		private T Read<T>(VariableDefinition definition, Func<Variable, T> getValue)
		{
			var var = GetByDefinition(definition);
			if (var != null)
			{
				return Read(var, getValue);
			}
			var msg = string.Format("{0} has not been written", definition);
			throw new VehicleDatabaseException(msg);
		}

		private T Read<T>(Variable var, Func<Variable, T> getValue)
		{
			// Checks typeof(T), so ReadInt on a Float variable throws instead of returning the
			// unused int field.
			var.CheckType(typeof(T));
			return getValue(var);
		}

		#endregion

		#region Remove

		public void Remove(VariableDefinition definition)
		{
			Remove(definition.id);
		}

		/// <summary>
		/// Remove(GetById(id)) resolves to the inherited removal that takes a Variable, not back to
		/// this int overload.
		/// </summary>
		public void Remove(int id)
		{
			if (Exists(id))
			{
				Remove(GetById(id));
			}
		}

		#endregion

		/// <summary>
		/// A deep copy: each Variable is rebuilt with the copy constructor, so later writes to the
		/// copy leave the source unchanged.
		/// </summary>
		public override void CopyFrom(ListWrapper<Variable> other)
		{
			list.Clear();
			foreach (var variable in other)
			{
				list.Add(new Variable(variable));
			}
		}

		public override IEnumerable<int> GetIds()
		{
			return this.Select(var => var.Id);
		}

		public override int GetIdByIndex(int index)
		{
			return this[index].Id;
		}

		/// <summary>
		/// Items other than VariableDefinition are ignored; a definition adds a default value of
		/// its type.
		/// </summary>
		public override void AddIdFromItem(Item item)
		{
			var definition = item as VariableDefinition;
			if (definition != null)
			{
				Create(definition);
			}
		}

		public override bool ExistsId(int id)
		{
			return Exists(id);
		}

		/// <summary>
		/// Refuses an id already present, keeping one value per id; for example, setting definition
		/// 4 where id 4 exists returns false.
		/// </summary>
		public override bool SetUniqueIdFromItem(int index, Item item)
		{
			if (Exists(item.id))
			{
				return false;
			}
			SetIdFromItem(index, item);
			return true;
		}

		/// <summary>
		/// The cast throws for items that are not a VariableDefinition; SetDefinition changes the
		/// id and resets the value to the new type's defaults.
		/// </summary>
		public override void SetIdFromItem(int index, Item item)
		{
			var definition = (VariableDefinition)item;
			var var = this[index];
			if (var != null)
			{
				var.SetDefinition(definition);
			}
		}
	}
}
