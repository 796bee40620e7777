/*
 * The root of the vehicle database, holding user vehicles, motor vehicles, trailers and variable
 * definitions. User vehicles refer to motor vehicles and trailers by id, and every
 * ItemWithVariables keeps values keyed by definition id. For that reason, the removal and retype
 * methods also update those references.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace VehicleDatabase.DataModel
{
	[Serializable]
	public class UserData
	{
		public UserVehicleCollection userVehicles;
		public MotorVehicleCollection motorVehicles;
		public TrailerCollection trailers;
		public VariableDefinitionCollection variables;

		public UserData()
		{
			userVehicles = new UserVehicleCollection();
			motorVehicles = new MotorVehicleCollection();
			trailers = new TrailerCollection();
			variables = new VariableDefinitionCollection();
		}

		public void RemoveUserVehicle(int id)
		{
			userVehicles.RemoveById(id);
		}

		public void RemoveMotorVehicle(int id)
		{
			motorVehicles.RemoveById(id);

			// User vehicles that pointed at the removed motor vehicle are moved to the first one
			// left, or to id 0 when none is left. For example, removing 2 from [1, 2, 3] moves
			// them to 1.
			int defaultId = motorVehicles.IsEmpty() ? 0 : motorVehicles.First().id;
			foreach (var userVehicle in userVehicles.Where(us => us.motorVehicleId == id))
			{
				userVehicle.motorVehicleId = defaultId;
			}
		}

		public void RemoveTrailer(int id)
		{
			trailers.RemoveById(id);

			userVehicles.ForEach(us => us.trailersId.RemoveAll(id));
		}

		public void RemoveVariable(int id)
		{
			variables.RemoveById(id);
			userVehicles.ForEach(us => us.values.Remove(id));
			motorVehicles.ForEach(mv => mv.values.Remove(id));
			trailers.ForEach(tv => tv.values.Remove(id));
		}

		public void ChangeVariableType(int id, VariableDefinition.VariableType varType)
		{
			var variableDefinition = variables.GetById(id);
			variableDefinition.VarType = varType;
			// Every holder that has a value for this variable is reset to defaults, because
			// Variable.SetType clears all stored values.
			userVehicles.ForEach(us => us.values.SetType(id, varType));
			motorVehicles.ForEach(mv => mv.values.SetType(id, varType));
			trailers.ForEach(tv => tv.values.SetType(id, varType));
		}

		public void RemoveAll()
		{
			userVehicles.Clear();
			motorVehicles.Clear();
			trailers.Clear();
			variables.Clear();
		}
	}
}
