/*
 * Builds the catalogue of telemetry columns, keyed by TelemetryId integer id, and hands it out.
 * GetConfig rebuilds the static dictionary on every call from the given bus service, so every
 * entry is a fresh object that subscribes to the bus in its constructor. It then returns either
 * all entries or those whose ids the filter does not list. GetDataForId reads that same static
 * dictionary and so depends on GetConfig having run first. Most entries map one bus key to one
 * column, with a value type that picks its converters; a few derive a rate or combine keys.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Telemetry
{
    public class TelemetryConfig
    {
        /// <summary>
        /// Null until the first GetConfig call, and replaced rather than updated on each later
        /// call.
        /// </summary>
        static Dictionary<int, TelemetryData> DefaultConfiguration;
        public static IEnumerable<TelemetryData> GetConfig(IDataBusService busService, TelemetryFilter filter)
        {
            LoadDefaultConfiguration(busService);

            if (ObjectUtil.IsNotNull(filter))
            {
                // Except also skips ids listed in idsToAvoid that have no entry, without error.
                // The result is evaluated lazily against the static field, so enumerating it after
                // another GetConfig call reads the newer dictionary. A null idsToAvoid makes
                // Except throw.
                return DefaultConfiguration.Keys.Except(filter.idsToAvoid).Select(id=>DefaultConfiguration[id]);
            }
            // Values is a view of this dictionary, so once a later GetConfig call clears it, a
            // sequence returned here enumerates empty.
            return DefaultConfiguration.Values;
        }

        /// <summary>
        /// Throws NullReferenceException before the first GetConfig call, and KeyNotFoundException
        /// for an id that has no entry.
        /// </summary>
        public static TelemetryData GetDataForId(TelemetryId id)
        {
            return DefaultConfiguration[id.Id];
        }

        private static void LoadDefaultConfiguration(IDataBusService busService)
        {
            // Old entries are dropped, not disposed, and their bus subscriptions are released only
            // by their finalizers.
            if(ObjectUtil.IsNotNull(DefaultConfiguration))
            {
                DefaultConfiguration.Clear();
                DefaultConfiguration = null;
            }
            // Each TelemetryId may appear only once, since Dictionary.Add throws on a repeated id.
            // The type argument picks the text and number converters in TelemetryData, so it must
            // match what the bus stores for that key, or the casts there throw.
            DefaultConfiguration = new Dictionary<int, TelemetryData>();
            // One Vector3 yields three text fields, matching the three semicolon-separated header
            // names, but only x as a number.
            DefaultConfiguration.Add(TelemetryId.UserPosition.Id, new TelemetryData(busService, DataBusKey.UserPosition, "PosX;PosY;PosZ", typeof(Vector3)));
            DefaultConfiguration.Add(TelemetryId.Velocity.Id, new TelemetryData(busService, DataBusKey.Velocity, "Speed", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.VelocityNormalized.Id, new TelemetryData(busService, DataBusKey.VelocityNormalized, "SpeedNormalized", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.SteerPosition.Id, new TelemetryData(busService, DataBusKey.SteerPosition, "SteerPos", typeof(float)));
            // Reads the same bus key as SteerPosition but reports its rate per second.
            DefaultConfiguration.Add(TelemetryId.SteerSpeed.Id, new DeltaTelemetryData(busService, DataBusKey.SteerPosition, "SteerSpeed"));
            DefaultConfiguration.Add(TelemetryId.GasPedal.Id, new TelemetryData(busService, DataBusKey.GasPedal, "Pedal1Pos", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.BrakePedal.Id, new TelemetryData(busService, DataBusKey.BrakePedal, "Pedal2Pos", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.ClutchPedal.Id, new TelemetryData(busService, DataBusKey.ClutchPedal, "Pedal3Pos", typeof(float)));
            // Gear feeds both GearShift here and ManualGear further down.
            DefaultConfiguration.Add(TelemetryId.GearShift.Id, new TelemetryData(busService, DataBusKey.Gear, "GearShift", typeof(int)));
            DefaultConfiguration.Add(TelemetryId.Belt.Id, new TelemetryData(busService, DataBusKey.Belt, "Belt_T", typeof(bool)));

            //lights
            DefaultConfiguration.Add(TelemetryId.Indicators.Id, new MultipleTelemetryData(busService, new DataBusKey[] { DataBusKey.LeftBlinkerLights, DataBusKey.RightBlinkerLights }, "Indicators", MultipleTelemetryData.EvaluateAsORString, MultipleTelemetryData.EvaluatAsIncrementalValueDependingOnPosition));
            DefaultConfiguration.Add(TelemetryId.WarningLights.Id, new TelemetryData(busService, DataBusKey.WarningLights, "WarningLights", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.PositionLights.Id, new TelemetryData(busService, DataBusKey.PositionLights, "PositionLights", typeof(bool)));
            // BeamLights feeds the DipLights column and FullBeamLights the HighBeam column, so
            // headers need not match key names.
            DefaultConfiguration.Add(TelemetryId.DipLights.Id, new TelemetryData(busService, DataBusKey.BeamLights, "DipLights", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.HighBeam.Id, new TelemetryData(busService, DataBusKey.FullBeamLights, "HighBeam", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.HandBrake.Id, new TelemetryData(busService, DataBusKey.HandBrake, "HandBrake", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.WindshieldWipers.Id, new TelemetryData(busService, DataBusKey.Wipers, "WindshieldWipers", typeof(int)));
            DefaultConfiguration.Add(TelemetryId.MotorStatus.Id, new TelemetryData(busService, DataBusKey.MotorStatus, "MotorStatus", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.MotorRotation.Id, new TelemetryData(busService, DataBusKey.RPM, "MotorRotation", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.RpmNormalized.Id, new TelemetryData(busService, DataBusKey.RpmNormalized, "RPM_NORM", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.MotorWTem.Id, new TelemetryData(busService, DataBusKey.MotorWTem, "MotorWTem", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.MotorOilTem.Id, new TelemetryData(busService, DataBusKey.MotorOilTem, "MotorOilTem", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.EngineTorque.Id, new TelemetryData(busService, DataBusKey.EngineTorque, "TorqueCurrent", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.Retarder.Id, new TelemetryData(busService, DataBusKey.Retarder, "RetarderLevel", typeof(int)));
            DefaultConfiguration.Add(TelemetryId.FuelConsumption.Id, new TelemetryData(busService, DataBusKey.FuelConsumption, "CurFuelConsumption",typeof(float)));
            DefaultConfiguration.Add(TelemetryId.AverageFuelConsumption.Id, new TelemetryData(busService, DataBusKey.AverageFuelConsumption, "AvgFuelConsumption", typeof(float)));

            // Header names are the column labels, and TelemetryData also creates a BabelSignal
            // from each one.
            DefaultConfiguration.Add(TelemetryId.BrakeTrailer.Id, new TelemetryData(busService, DataBusKey.IsTrailerBrake, "BrakeTrailer", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.BusFrontDoor.Id, new TelemetryData(busService, DataBusKey.BusFrontDoor, "BusFrontDoor", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.BusBackDoors.Id, new TelemetryData(busService, DataBusKey.BusBackDoors, "BusBackDoors", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.TrailerDoor.Id, new TelemetryData(busService, DataBusKey.IsTrailerDoorOpen, "TrailerDoor", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.FifthWheel.Id, new TelemetryData(busService, DataBusKey.FifthWheel, "FifthWheel", typeof(bool)));

            DefaultConfiguration.Add(TelemetryId.FrontFogLights.Id, new TelemetryData(busService, DataBusKey.FrontFogLights, "FrontFog", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.RearFogLights.Id, new TelemetryData(busService, DataBusKey.RearFogLights, "BackFog", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.GearInSecuencial.Id, new TelemetryData(busService, DataBusKey.GearInSecuencial, "SequentialGear", typeof(int)));
            DefaultConfiguration.Add(TelemetryId.ManualGear.Id, new TelemetryData(busService, DataBusKey.Gear, "ManualGear", typeof(int)));
            DefaultConfiguration.Add(TelemetryId.Range.Id, new TelemetryData(busService, DataBusKey.Range, "Range", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.Emissions.Id, new TelemetryData(busService, DataBusKey.Emissions, "Emissions", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.FuelRate.Id, new TelemetryData(busService, DataBusKey.FuelRate, "FuelRate", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.Abs.Id, new TelemetryData(busService, DataBusKey.Abs, "Abs_T", typeof(bool)));
            // Asr true alone gives 1, AsrEngaged true gives 2 whatever Asr holds, and neither
            // gives 0, in text and number alike.
            DefaultConfiguration.Add(TelemetryId.Asr.Id, new MultipleTelemetryData(busService, new DataBusKey[] { DataBusKey.Asr, DataBusKey.AsrEngaged }, "Asr_T", MultipleTelemetryData.EvaluatePositionString, MultipleTelemetryData.EvaluatAsIncrementalValueDependingOnPositionPriority));
            // Same two-key scheme as Asr, applied to the Esp keys.
            DefaultConfiguration.Add(TelemetryId.Esp.Id, new MultipleTelemetryData(busService,new DataBusKey[] { DataBusKey.Esp,DataBusKey.EspEngaged}
            , "Esp_T", MultipleTelemetryData.EvaluatePositionString, MultipleTelemetryData.EvaluatAsIncrementalValueDependingOnPositionPriority));
            DefaultConfiguration.Add(TelemetryId.DifferentialLock.Id, new TelemetryData(busService, DataBusKey.DifferentialLock, "DifferentialLock", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.FrontBrake.Id, new TelemetryData(busService, DataBusKey.FrontBrake, "FrontBrake", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.RearBrake.Id, new TelemetryData(busService, DataBusKey.RearBrake, "RearBrake", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.Kickstand.Id, new TelemetryData(busService, DataBusKey.KickStand, "Kickstand", typeof(bool)));

            // From here to the end, entries follow the same one-key, one-column pattern as most
            // entries above.
            DefaultConfiguration.Add(TelemetryId.SnowVolume.Id, new TelemetryData(busService, DataBusKey.SnowVolume, "SnowVolume", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.RightShovelAngle.Id, new TelemetryData(busService, DataBusKey.RightShovelAngle, "RightShovelAngle", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.LeftShovelAngle.Id, new TelemetryData(busService, DataBusKey.LeftShovelAngle, "LeftShovelAngle", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.ShovelHeight.Id, new TelemetryData(busService, DataBusKey.ShovelHeight, "ShovelHeight", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.AmountOfSalt.Id, new TelemetryData(busService, DataBusKey.AmountOfSalt, "AmountOfSalt", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.RotaryLight.Id, new TelemetryData(busService, DataBusKey.SnowplowRotaryLights, "RotaryLight", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.FloatingMode.Id, new TelemetryData(busService, DataBusKey.FloatingMode, "FloatingMode", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.SaltSpread.Id, new TelemetryData(busService, DataBusKey.SaltSpread, "SaltSpread", typeof(bool)));
        }
    }
}
