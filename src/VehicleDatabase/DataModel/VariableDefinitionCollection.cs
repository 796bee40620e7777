/*
 * Creates a definition with a unique id and name, then sets the requested value type on it.
 */
namespace VehicleDatabase.DataModel
{
	[System.Serializable]
	public class VariableDefinitionCollection : DatabaseCollection<VariableDefinition>
	{
		public VariableDefinition Create(VariableDefinition.VariableType type)
		{
			var var = base.Create();
			var.VarType = type;
			return var;
		}
	}
}
