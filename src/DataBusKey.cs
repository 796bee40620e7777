/*
 * Defines the fixed set of data bus keys, each a static DataBusKey with a display string and an
 * integer id, plus a comparer that matches keys by id alone. Comparison and hashing use only the
 * id, so a key rebuilt from serialized data with the same id still matches its static counterpart
 * through the comparer. The string serves only ToString. Ids run from 0 to 128 with no gaps, but
 * they are not in declaration order: EspEngaged is 112, and the two snowplow light keys, 113 and
 * 114, sit among lower ids.
 */
using System.Collections.Generic;

/// <summary>
/// Matches keys by id only and ignores the key string, so two instances built with the same id
/// count as one dictionary key even if their strings differ.
/// </summary>
public class DataBusKeyComparer : IEqualityComparer<DataBusKey>
{
    public bool Equals(DataBusKey x, DataBusKey y)
    {
        // Any null argument gives false, including when both are null, so a null key never matches
        // anything, itself included.
        if (x == null || y == null)
        {
            return false;
        }

        return x.id == y.id;
    }

    /// <summary>
    /// The id itself is the hash, so every declared key gets a distinct hash because no two share
    /// an id. A null obj throws NullReferenceException here rather than being hashed.
    /// </summary>
    public int GetHashCode(DataBusKey obj)
    {
        return obj.id;
    }
}

/// <summary>
/// The class overrides neither Equals nor GetHashCode, so outside DataBusKeyComparer two instances
/// compare by reference. A key rebuilt by serialization with the same id equals the static one only
/// through the comparer.
/// </summary>
[System.Serializable]
public class DataBusKey
{
    public string key;  //Include for debugging
    public int id;      //For easier serializing 

    /// <summary>
    /// Only code in this class can call the constructor, so the static fields below are the full
    /// set of keys it creates.
    /// </summary>
    private DataBusKey(string key, int id)
    {
        this.key = key;
        this.id = id;
    }

    /// <summary>
    /// Returns the display string, not the id, so logged keys read as names such as "Position
    /// Lights".
    /// </summary>
    public override string ToString()
    {
        return key;
    }

    //Lights.IsEnabled
    public static DataBusKey PositionLights = new DataBusKey("Position Lights", 0);
    /// <summary>
    /// Each static field is created once, in declaration order, when the class is first used. Ids
    /// are assigned by hand, so a new key needs the next free id, 129. Reusing an existing id would
    /// make the comparer merge the two keys.
    /// </summary>
    public static DataBusKey BeamLights = new DataBusKey("Beam Lights", 1);
    public static DataBusKey FullBeamLights = new DataBusKey("Full Beam Lights", 2);
    public static DataBusKey FrontFogLights = new DataBusKey("Front Fog Lights", 3);
    public static DataBusKey RearFogLights = new DataBusKey("Rear Fog Lights", 4);
    public static DataBusKey WarningLights = new DataBusKey("Warning Lights", 5);
    public static DataBusKey LeftBlinkerLights = new DataBusKey("Left Blinker Lights", 6);
    public static DataBusKey RightBlinkerLights = new DataBusKey("Right Blinker Lights", 7);

    //*Control.IsOn
    public static DataBusKey Asr = new DataBusKey("ASR", 8);
    public static DataBusKey HandBrake = new DataBusKey("HandBrake", 9);
    public static DataBusKey Abs = new DataBusKey("ABS", 10);
    public static DataBusKey Retarder = new DataBusKey("Retarder", 11);

    //BOOLEAN
    public static DataBusKey Belt = new DataBusKey("Belt", 12);
    public static DataBusKey Traction = new DataBusKey("Traction", 13);
    public static DataBusKey BlockedBrake = new DataBusKey("BlockedBrake", 14);
    public static DataBusKey BrakeFailure = new DataBusKey("BrakeFailure", 15);
    public static DataBusKey Esp = new DataBusKey("ESP", 16);
    public static DataBusKey AsrEngaged = new DataBusKey("AsrEngaged", 17);
    /// <summary>
    /// EspEngaged carries 112, out of step with its neighbours, and DifferentialLock resumes at 18
    /// after AsrEngaged's 17. The number, not the declaration order, is what identifies each key.
    /// </summary>
    public static DataBusKey EspEngaged = new DataBusKey("EspEngaged", 112);
    public static DataBusKey DifferentialLock = new DataBusKey("DifferentialLock", 18);
    public static DataBusKey StabilitySensor = new DataBusKey("StabilitySensor", 19);
    public static DataBusKey StopRequested = new DataBusKey("StopRequested", 20);
    public static DataBusKey TirePressureFailure = new DataBusKey("TirePressureFailure", 21);
    public static DataBusKey IsManual = new DataBusKey("IsManual", 22);
    public static DataBusKey IsAutomatic = new DataBusKey("IsAutomatic", 23);
    public static DataBusKey IsGearboxShifting = new DataBusKey("IsGearboxShifting", 24);

    //STRING
    public static DataBusKey Gear = new DataBusKey("Gear", 25);
    public static DataBusKey GearInSecuencial = new DataBusKey("GearInSecuencial", 26);
    public static DataBusKey AutomaticGear = new DataBusKey("AutomaticGear", 27);
    public static DataBusKey IsPreselectedGear = new DataBusKey("IsPreselectedGear", 28);
    public static DataBusKey BatteryFailure = new DataBusKey("BatteryFailure", 29);
    public static DataBusKey OilFailure = new DataBusKey("OilFailure", 30);
    public static DataBusKey Heat = new DataBusKey("Heat", 31);
    public static DataBusKey Pression = new DataBusKey("Pression", 32);
    public static DataBusKey BrokenRearview = new DataBusKey("BrokenRearview", 33);
    public static DataBusKey FuelFailure = new DataBusKey("FuelFailure", 34);
    public static DataBusKey BrokenWheel = new DataBusKey("BrokenWheel", 35);
    public static DataBusKey Breakdown = new DataBusKey("Breakdown", 36);

    //FLOAT
    public static DataBusKey EngineTorque = new DataBusKey("EngineTorque", 37);
    /// <summary>
    /// RPM and RpmNormalized are separate keys, 38 and 39. The same pairing holds for Velocity at
    /// 46 and VelocityNormalized at 86.
    /// </summary>
    public static DataBusKey RPM = new DataBusKey("RPM", 38);
    public static DataBusKey RpmNormalized = new DataBusKey("RpmNormalized", 39);

    public static DataBusKey DistanceTraveled = new DataBusKey("DistanceTraveled", 40);
    public static DataBusKey Autonomy = new DataBusKey("Autonomy", 41);
    public static DataBusKey FuelConsumption = new DataBusKey("FuelConsumption", 42);
    public static DataBusKey AverageFuelConsumption = new DataBusKey("AverageFuelConsumption", 43);
    /// <summary>
    /// The display string here is lowercase "odometer", unlike the rest. ToString shows it as
    /// written, while matching uses only id 44.
    /// </summary>
    public static DataBusKey Odometer = new DataBusKey("odometer", 44); //Km//

    /// <summary>
    /// Field and string differ here: UserPosition prints as "UserVehiclePosition" and Velocity as
    /// "UserVehicleVelocity", so searching logs by field name misses them.
    /// </summary>
    public static DataBusKey UserPosition = new DataBusKey("UserVehiclePosition", 45); //meters //
    public static DataBusKey Velocity = new DataBusKey("UserVehicleVelocity", 46); //km//h//
    public static DataBusKey SteerPosition = new DataBusKey("SteerPosition", 47); //deg//
    public static DataBusKey GasPedal = new DataBusKey("GasPedal", 48);
    public static DataBusKey BrakePedal = new DataBusKey("BrakePedal", 49);
    public static DataBusKey ClutchPedal = new DataBusKey("ClutchPedal", 50);
    public static DataBusKey MotorStatus = new DataBusKey("MotorStatus", 51);
    public static DataBusKey Infraction = new DataBusKey("Infraction", 52);

    /// <summary>
    /// Wipers prints as "WindshieldWipers". WiperStatus at 74 and WiperButton at 126 are separate
    /// keys with their own ids.
    /// </summary>
    public static DataBusKey Wipers = new DataBusKey("WindshieldWipers", 53);
    public static DataBusKey TimeTravelInSeconds = new DataBusKey("TimeTravelInSeconds", 54);
    public static DataBusKey TimeTravelInMinutes = new DataBusKey("TimeTravelInMinutes", 55);
   
    public static DataBusKey OilLevel = new DataBusKey("OilLevel", 56);
    public static DataBusKey BatteryLevel = new DataBusKey("BatteryLevel", 57);
    public static DataBusKey LowCooling = new DataBusKey("LowCooling", 58);
    public static DataBusKey MotorPreheating = new DataBusKey("MotorPreheating", 59);
    public static DataBusKey MotorOilPressure = new DataBusKey("MotorOilPressure", 60);
    public static DataBusKey MotorWTem = new DataBusKey("MotorWTem", 61);
    public static DataBusKey MotorOilTem = new DataBusKey("MotorOilTem", 62);
    public static DataBusKey BusFrontDoor = new DataBusKey("BusFrontDoor", 63);
    public static DataBusKey BusBackDoors = new DataBusKey("BusBackDoors", 64);
    public static DataBusKey Doors = new DataBusKey("Doors", 65);
    public static DataBusKey FifthWheel = new DataBusKey("FifthWheel", 66);
    public static DataBusKey Range = new DataBusKey("Range", 67);
    /// <summary>
    /// Emissions at 68 is separate from MeanEmissions at 77 and AccumulateEmissions at 78, and each
    /// is matched by its own id.
    /// </summary>
    public static DataBusKey Emissions = new DataBusKey("Emissions", 68); // New Bus emissions key

    // COOL DELIVERY
    public static DataBusKey IsTrailerBrake = new DataBusKey("IsTrailerBrake", 69);
    public static DataBusKey IsTrailerDoorOpen = new DataBusKey("IsTrailerDoorOpen", 70);
    public static DataBusKey EngineTemperature = new DataBusKey("EngineTemperature", 71);

    //TANKER
    public static DataBusKey FillRate = new DataBusKey("FillRate", 72); //Datos para la carga del liquido

    //com drop
    public static DataBusKey EngineRunning = new DataBusKey("EngineRunning", 73);
    public static DataBusKey WiperStatus = new DataBusKey("WiperStatus", 74);

    public static DataBusKey AverageVelocity = new DataBusKey("AverageVelocity", 75);
    public static DataBusKey VehicleStaticInfo = new DataBusKey("VehicleStaticInfo", 76);
    public static DataBusKey MeanEmissions = new DataBusKey("MeanEmissions", 77);
    public static DataBusKey AccumulateEmissions = new DataBusKey("AccumulateEmissions", 78);
    public static DataBusKey SufficientMeanSpeed = new DataBusKey("SufficientMeanSpeed", 79);
    public static DataBusKey SufficientSpeed = new DataBusKey("SufficientSpeed", 80);
    public static DataBusKey BreakDoor = new DataBusKey("BreakDoor", 81);

    public static DataBusKey FuelRate = new DataBusKey("FuelRate", 82);
    public static DataBusKey AccumulatedConsumption= new DataBusKey("AccumulatedConsumption", 83);

    public static DataBusKey TargetSpeedInKmH = new DataBusKey("TargetSpeedInKmH", 84);

	public static DataBusKey IsTriyingMoveFasterThanSpeedLimit = new DataBusKey("IsTriyingMoveFasterThanSpeedLimit", 85);

	public static DataBusKey VelocityNormalized = new DataBusKey("VelocityNormalized", 86);

	//Moto
	public static DataBusKey IgnitionKey = new DataBusKey("IgnitionKey", 87);
	public static DataBusKey FrontBrake = new DataBusKey("FrontBrake", 88);
	public static DataBusKey RearBrake = new DataBusKey("RearBrake", 89);
	public static DataBusKey KickStand = new DataBusKey("KickStand", 90);

	//Snowplow
    public static DataBusKey SnowVolume = new DataBusKey("SnowVolume", 91);
	public static DataBusKey RightShovelAngle = new DataBusKey("RightShovelAngle", 92);
	public static DataBusKey LeftShovelAngle = new DataBusKey("LeftShovelAngle", 93);
	public static DataBusKey ShovelHeight = new DataBusKey("ShovelHeight", 94);
	public static DataBusKey AmountOfSalt = new DataBusKey("AmountOfSalt", 95);
	public static DataBusKey RotaryLight = new DataBusKey("RotaryLight", 96);
	public static DataBusKey FloatingMode = new DataBusKey("FloatingMode", 97);
	public static DataBusKey SaltSpread = new DataBusKey("SaltSpread", 98);
	/// <summary>
	/// SnowplowEmergencyLights and SnowplowRotaryLights take 113 and 114, right after EspEngaged's
	/// 112, so the snowplow group's ids are not contiguous. RotaryLight at 96 and
	/// SnowplowRotaryLights at 114 are distinct keys because their ids differ.
	/// </summary>
	public static DataBusKey SnowplowEmergencyLights = new DataBusKey("SnowplowEmergencyLights", 113);
	public static DataBusKey SnowplowRotaryLights = new DataBusKey("SnowplowRotaryLights", 114);

	//Dumper
    public static DataBusKey CargoInVehicle = new DataBusKey("CargoInVehicle", 99);
    public static DataBusKey SandUnloadedOnDumper = new DataBusKey("SandUnloadedOnDumper", 100);
    public static DataBusKey RocksUnloadedOnDumper = new DataBusKey("RocksUnloadedOnDumper", 101);
    public static DataBusKey SandUnloadedOnGround = new DataBusKey("SandUnloadedOnGround", 102);
    public static DataBusKey RocksUnloadedOnGround = new DataBusKey("RocksUnloadedOnGround", 103);
    public static DataBusKey MaterialUnloadedOnCrusher = new DataBusKey("MaterialUnloadedOnCrusher", 104);
    /// <summary>
    /// CargoFillRate at 105 is a different key from the tanker's FillRate at 72.
    /// </summary>
    public static DataBusKey CargoFillRate = new DataBusKey("CargoFillRate", 105);


	public static DataBusKey WrongGearShift = new DataBusKey("WrongGearShift", 106); //excavator
	public static DataBusKey DumpPosition = new DataBusKey("DumpPosition", 107); //excavator

    public static DataBusKey SideShift = new DataBusKey("SideShift", 108);
    public static DataBusKey ForwardShift = new DataBusKey("ForwardShift", 109);
    public static DataBusKey Lift = new DataBusKey("Lift", 110);
    public static DataBusKey Tilt = new DataBusKey("Tilt", 111);

    //Driver assistance, snow plow, input and speed control (read by the bus writers)
    public static DataBusKey LaneDepartureWarning = new DataBusKey("LaneDepartureWarning", 115);
    /// <summary>
    /// This block, 115 to 128, holds the highest ids. FullBrakePedal at 122 and TotalBrakePedal at
    /// 127 are distinct from BrakePedal at 49, and Steering and SteeringInput are distinct from
    /// SteerPosition at 47.
    /// </summary>
    public static DataBusKey CollisionWarning = new DataBusKey("CollisionWarning", 116);
    public static DataBusKey SnowPlowDown = new DataBusKey("SnowPlowDown", 117);
    public static DataBusKey SnowPlowUp = new DataBusKey("SnowPlowUp", 118);
    public static DataBusKey SnowPlowLight = new DataBusKey("SnowPlowLight", 119);
    public static DataBusKey Steering = new DataBusKey("Steering", 120);
    public static DataBusKey SteeringInput = new DataBusKey("SteeringInput", 121);
    public static DataBusKey FullBrakePedal = new DataBusKey("FullBrakePedal", 122);
    public static DataBusKey FullAcceleration = new DataBusKey("FullAcceleration", 123);
    public static DataBusKey FullClutch = new DataBusKey("FullClutch", 124);
    public static DataBusKey HighBeamInput = new DataBusKey("HighBeamInput", 125);
    public static DataBusKey WiperButton = new DataBusKey("WiperButton", 126);
    public static DataBusKey TotalBrakePedal = new DataBusKey("TotalBrakePedal", 127);
    /// <summary>
    /// SpeedControlDeviceStatus holds the largest id, 128. The comparer sets no upper bound, so ids
    /// need only stay unique.
    /// </summary>
    public static DataBusKey SpeedControlDeviceStatus = new DataBusKey("SpeedControlDeviceStatus", 128);
}
