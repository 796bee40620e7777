/*
 * A named, identified definition that fixes which of six value kinds its Variables hold; the kind
 * is serialized through a private field.
 */
using System;
using UnityEngine;

namespace VehicleDatabase.DataModel
{
	[Serializable]
	public class VariableDefinition : Item
	{
		public enum VariableType
		{
			Float,
			Int,
			String,
			Bool,
			Tag,
			Object
		}

		[SerializeField]
		private VariableType varType;

		public VariableType VarType
		{
			get { return varType; }
			set { varType = value; }
		}
	}
}
