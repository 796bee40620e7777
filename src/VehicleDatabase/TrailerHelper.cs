using VehicleDatabase.DataModel;

namespace VehicleDatabase
{
  /// <summary>
  /// Reads the settings of one trailer of the database.
  /// </summary>
  public class TrailerHelper : VehicleHelper
  {
    public override void Init(UserData userData, int id)
    {
      item = userData.trailers.GetById(id);
    }
  }
}
