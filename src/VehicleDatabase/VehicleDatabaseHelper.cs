/*
 * Lists the menu keys, read with ReflectionUtils.GetAllStaticFields<string> from the MenuKey type.
 */
using System.Collections.Generic;

namespace VehicleDatabase
{
  public static class VehicleDatabaseHelper
  {
    public static List<string> GetAllMenuKeys()
    {
      return ReflectionUtils.GetAllStaticFields<string>(typeof(MenuKey));
    }
  }
}
