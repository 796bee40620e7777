/*
 * Declares serializable typed collections of database records. The user vehicle collection also
 * sets each new record's key and looks records up by that key.
 */
using System;
using System.Linq;

namespace VehicleDatabase.DataModel
{
  [Serializable]
  public class VehicleCollection : DatabaseCollection<Vehicle>
  {
  }

  [Serializable]
  public class MotorVehicleCollection : DatabaseCollection<MotorVehicle>
  {
  }

  [Serializable]
  public class TrailerCollection : DatabaseCollection<Trailer>
  {
  }

  [Serializable]
  public class UserVehicleCollection : DatabaseCollection<UserVehicle>
  {
    public override UserVehicle Create()
    {
      var v = base.Create();
      // The key starts out equal to the name, so a freshly created user vehicle is found by
      // GetByMenuKey under its name.
      v.key = v.name;
      return v;
    }

    public UserVehicle GetByMenuKey(string menuKey)
    {
      // Returns the first record with that key, or the default when none matches.
      return this.FirstOrDefault(us => us.key == menuKey);
    }
  }
}
