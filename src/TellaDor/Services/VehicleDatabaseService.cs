/*
 * Builds one UserVehicleHelper for each saved user vehicle whose key is a known menu key, takes
 * the VehiclePiecesCollection from its own GameObject, then marks itself ready and raises
 * OnServiceReady. GetByMenuKey and GetById search only those helpers and return null when nothing
 * matches. GetMenuKeyFromId reads the raw user data instead.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using VehicleDatabase.DataModel;
using VehicleFactory;

namespace TellaDor.Services
{
  public class VehicleDatabaseService : MonoBehaviour, IVehicleDatabaseService
  {
    public string ServiceName { get { return GetType().Name; } }
    public bool IsServiceReady { get; private set; }
    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;
    [SerializeField]
    private DataModelManager dataModelManager;
    public List<VehicleDatabase.UserVehicleHelper> UserVehicles { get; private set; }
    public VehiclePiecesCollection PiecesCollection { get; private set; }

    public void GlobalInitialization()
    {
      // The helpers are built before IsServiceReady is set and the event is raised, so a ready
      // listener always finds UserVehicles filled.
      CreateCollection();
      PiecesCollection = GetComponent<VehiclePiecesCollection>();
      IsServiceReady = true;
      if (OnServiceReady != null)
        OnServiceReady(this);
    }

    private void CreateCollection()
    {
      UserVehicles = new List<global::VehicleDatabase.UserVehicleHelper>();
      IEnumerable<UserVehicle> filtered = FilterUserVehicleByKeys(VehicleDatabase.VehicleDatabaseHelper.GetAllMenuKeys(), dataModelManager.userData.userVehicles);
      foreach (var userVehicle in filtered)
      {
        var userVehicleHelper = new VehicleDatabase.UserVehicleHelper();
        userVehicleHelper.Init(dataModelManager.userData, userVehicle.id);
        UserVehicles.Add(userVehicleHelper);
      }
    }

    private IEnumerable<UserVehicle> FilterUserVehicleByKeys (IEnumerable<string> menuKeys, IEnumerable<UserVehicle> userVehicles)
    {
      // A user vehicle whose key is not a menu key gets no helper. Vehicles that share a key are
      // all kept, but GetByMenuKey returns only the first of them.
      return userVehicles.Where((us) => menuKeys.Contains(us.key));
    }

    public VehicleDatabase.UserVehicleHelper GetByMenuKey(string menuKey)
    {
      return UserVehicles.FirstOrDefault(helper => helper.UserVehicle.key == menuKey);
    }

    public VehicleDatabase.UserVehicleHelper GetById(int id)
    {
      return UserVehicles.FirstOrDefault(helper => helper.UserVehicle.id == id);
    }

    public string GetMenuKeyFromId(int id)
    {
      // This reads the user data rather than the helpers, so it also answers for a vehicle that
      // the menu-key filter left out.
      return dataModelManager.userData.userVehicles.GetById(id).key;
    }
  }
}
