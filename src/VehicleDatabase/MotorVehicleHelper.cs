using VehicleDatabase.DataModel;

namespace VehicleDatabase
{
  /// <summary>
  /// Reads the settings of one motor vehicle of the database.
  /// </summary>
  public class MotorVehicleHelper : VehicleHelper
  {
    public override void Init(UserData userData, int id)
    {
      item = userData.motorVehicles.GetById(id);
    }
  }
}
