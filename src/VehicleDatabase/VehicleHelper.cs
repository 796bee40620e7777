using VehicleDatabase.DataModel;
using VehicleDynamics;

namespace VehicleDatabase
{
  /// <summary>
  /// Base for helpers that read settings from an ItemWithVariables. Subclasses must set item in
  /// Init before any member is used.
  /// </summary>
  public abstract class VehicleHelper
  {
    protected ItemWithVariables item;
    public abstract void Init(UserData userData, int id);

    public int Id { get { return this.item.id; } }

    /// <summary>
    /// Any entry with the IsBus id marks a bus; its value is not read.
    /// </summary>
    public bool IsBus()
    {
      return this.item.values.ExistsId((int)VariableId.IsBus);
    }

    /// <summary>
    /// Any entry with the IsMotorcycle id marks a motorcycle; its value is not read.
    /// </summary>
    public bool IsMotorcycle()
    {
      return this.item.values.ExistsId((int)VariableId.IsMotorcycle);
    }

    public SerializedSettings SerializedSettings { get { return (this.item.values.Exists((int)VariableId.SerializableSettings)) ? this.item.values.ReadObject((int)VariableId.SerializableSettings) as SerializedSettings : null; } }
  }
}
