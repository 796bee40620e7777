/*
 * Global vehicle catalogue that lists user vehicles and the piece collection, and looks up
 * vehicles by menu key or id.
 */
using System.Collections.Generic;
using VehicleDatabase;
using VehicleFactory;

namespace TellaDor.Services
{
    public interface IVehicleDatabaseService : IGlobalService
    {
        List<UserVehicleHelper> UserVehicles { get; }
        VehiclePiecesCollection PiecesCollection { get; }
        UserVehicleHelper GetByMenuKey(string menuKey);
        UserVehicleHelper GetById(int id);
        string GetMenuKeyFromId(int id);
    }
}
