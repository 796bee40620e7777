/*
 * Wraps one saved user vehicle. Init resolves it by id from the user data and stores it as the
 * item whose values the base class reads. It then builds a helper for the vehicle's motor vehicle
 * and one helper per trailer id, in list order. The other members read typed objects from the
 * item's values by VariableId. The HUD load and equipment checks all go through the HUD
 * configuration object, while the camera, infraction, telemetry, statistics and sound getters
 * first check Exists and return null when the entry is absent.
 */
using System.Collections.Generic;
using TellaDor.HUD;
using TellaDor.Services.Infraction;
using TellaDor.Services.Statistics;
using TellaDor.Services.Telemetry;
using VehicleDatabase.DataModel;
using VehicleDynamics;

namespace VehicleDatabase
{
  public class UserVehicleHelper : VehicleHelper
  {
    public UserVehicle UserVehicle { get; private set; }
    public MotorVehicleHelper MotorVehicle { get; private set; }
    public List<TrailerHelper> Trailers { get; private set; }
    /// <summary>
    /// The key comes straight from UserVehicle, so Init must have run first.
    /// </summary>
    public string MenuKey { get { return UserVehicle.key; } }

    public override void Init(UserData userData, int id)
    {
      UserVehicle = userData.userVehicles.GetById(id);
      // Id, IsBus and every values-based getter read item, so all of them depend on Init having
      // set it here.
      item = UserVehicle;
      MotorVehicle = new MotorVehicleHelper();
      MotorVehicle.Init(userData, UserVehicle.motorVehicleId);
      var totalTrailers = UserVehicle.trailersId.Count;
      Trailers = new List<TrailerHelper>();
      // Trailer helpers keep the order of trailersId. An empty id list gives an empty, non-null
      // Trailers.
      for (var i = 0; i < totalTrailers; i++)
      {
        var trailerHelper = new TrailerHelper();
        var trailerId = UserVehicle.trailersId[i];
        trailerHelper.Init(userData, trailerId);
        Trailers.Add(trailerHelper);
      }
    }

    public bool AllowableLoad()
    {
      return GetHudConfig().AllowableLoad;
    }

    public List<LoadTypeId> AllowableLoadTypeList()
    {
      return GetHudConfig().AllowableLoadTypeList;
    }

    public bool AllowableLoadType()
    {
      return GetHudConfig().AllowableLoadType;
    }

    public bool AllowableLoadViscosity()
    {
      return GetHudConfig().AllowableLoadViscosity;
    }
    
    public bool SpeedLimiterOnBoard()
    {
      return GetHudConfig().SpeedLimiterOnBoard;
    }

    public bool ParkingSensorOnBoard()
    {
      return GetHudConfig().ParkingSensorOnBoard;
    }

    public bool CruiseSpeedOnBoard()
    {
      return GetHudConfig().CruiseSpeedOnBoard;
    }

    public bool BlindSpotOnBoardOnBoard()
    {
      return GetHudConfig().BlindSpotOnBoard;
    }

    public bool HasSnowThickness()
    {
      return GetHudConfig().SnowThickness;
    }

    /// <summary>
    /// HudData, HudConfigurationParameters and VehicleAllowedLanes read without an Exists check.
    /// The as cast gives null if the stored object has another type.
    /// </summary>
    public HUDVehicleData HudData { get { return item.values.ReadObject((int) VariableId.HUDDataVehicle) as HUDVehicleData; } }
    public CameraVehicleData CameraData
    {
      get { return (item.values.Exists((int)VariableId.CameraVehicleData)) ? item.values.ReadObject((int)VariableId.CameraVehicleData) as CameraVehicleData : null; }
    }

    public HUDConfigurationParametersData HudConfigurationParameters { get { return GetHudConfig(); } }
    public VehicleAllowedLanes VehicleAllowedLanes { get { return GetVehicleAllowedLanes(); } }

    /// <summary>
    /// Every Allowable and OnBoard check, HasSnowThickness and HudConfigurationParameters all read
    /// their values from this one object.
    /// </summary>
    private HUDConfigurationParametersData GetHudConfig()
    {
      return item.values.ReadObject((int) VariableId.HUDConfigurationParameters) as HUDConfigurationParametersData;
    }

    private VehicleAllowedLanes GetVehicleAllowedLanes()
    {
      return item.values.ReadObject((int) VariableId.AllowedLanes) as VehicleAllowedLanes;
    }

    public InfractionFilter InfractionFilter
    {
      get { return (item.values.Exists((int)VariableId.Infractions)) ? item.values.ReadObject((int)VariableId.Infractions) as InfractionFilter : null; }
    }

    public TelemetryFilter TelemetryFilter
    {
      get { return (item.values.Exists((int)VariableId.Telemetry)) ? item.values.ReadObject((int)VariableId.Telemetry) as TelemetryFilter : null; }
    }

    public StatisticsFilter StatisticsFilter
    {
      get { return (item.values.Exists((int)VariableId.Statistics)) ? item.values.ReadObject((int)VariableId.Statistics) as StatisticsFilter : null; }
    }
    public VehicleSounds VehicleSounds
    {
      get { return (item.values.Exists((int)VariableId.VehicleSounds)) ? item.values.ReadObject((int)VariableId.VehicleSounds) as VehicleSounds : null; }
    }
  }
}
