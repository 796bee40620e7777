/*
 * Defines the fixed set of telemetry columns as static instances, each pairing a display name with
 * a numeric id. Callers refer to a column by its field, match and send it by Id, and get its name
 * from ToString.
 */
namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// Names one telemetry column. Id is the number the column is configured, filtered
    /// (TelemetryFilter.idsToAvoid) and sent under, so each id is used once; the name is for
    /// display only.
    /// </summary>
    [System.Serializable]
    public class TelemetryId
    {
        /// <summary>
        /// Each entry passes its own field name here, so ToString shows the same word the code
        /// uses.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Set only in the constructor; the private setter keeps it fixed afterwards.
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// Private, so the static fields below are the only instances. Equals isn't overridden, so
        /// comparing two TelemetryId values compares references, which for these single instances
        /// gives the same answer as comparing Id.
        /// </summary>
        private TelemetryId(string name, int id)
        {
            Name = name;
            Id = id;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Ids run from 0 to 52 in declaration order, one per field, with no gaps or repeats. An id
        /// comes from the number passed here, not from the field's position, so moving a field
        /// changes nothing; the next free id is 53.
        /// </summary>
        public static readonly TelemetryId UserPosition = new TelemetryId("UserPosition", 0);
        public static readonly TelemetryId Velocity = new TelemetryId("Velocity", 1);
        /// <summary>
        /// Velocity and VelocityNormalized are separate columns, so filtering one by its id leaves
        /// the other in place.
        /// </summary>
        public static readonly TelemetryId VelocityNormalized = new TelemetryId("VelocityNormalized", 2);
        public static readonly TelemetryId SteerPosition = new TelemetryId("SteerPosition", 3);
        public static readonly TelemetryId SteerSpeed = new TelemetryId("SteerSpeed", 4);
        public static readonly TelemetryId GasPedal = new TelemetryId("GasPedal", 5);
        public static readonly TelemetryId BrakePedal = new TelemetryId("BrakePedal", 6);
        public static readonly TelemetryId ClutchPedal = new TelemetryId("ClutchPedal", 7);
        public static readonly TelemetryId GearShift = new TelemetryId("GearShift", 8);
        public static readonly TelemetryId Belt = new TelemetryId("Belt", 9);
        public static readonly TelemetryId Indicators = new TelemetryId("Indicators", 10);
        public static readonly TelemetryId WarningLights = new TelemetryId("WarningLights", 11);
        public static readonly TelemetryId PositionLights = new TelemetryId("PositionLights", 12);
        public static readonly TelemetryId DipLights = new TelemetryId("DipLights", 13);
        public static readonly TelemetryId HighBeam = new TelemetryId("HighBeam", 14);
        public static readonly TelemetryId HandBrake = new TelemetryId("HandBrake", 15);
        public static readonly TelemetryId WindshieldWipers = new TelemetryId("WindshieldWipers", 16);
        public static readonly TelemetryId MotorStatus = new TelemetryId("MotorStatus", 17);
        public static readonly TelemetryId MotorRotation = new TelemetryId("MotorRotation", 18);
        public static readonly TelemetryId RpmNormalized = new TelemetryId("RpmNormalized", 19);
        /// <summary>
        /// MotorWTem and MotorOilTem keep these spellings in Name too, so that is what ToString
        /// shows.
        /// </summary>
        public static readonly TelemetryId MotorWTem = new TelemetryId("MotorWTem", 20);
        public static readonly TelemetryId MotorOilTem = new TelemetryId("MotorOilTem", 21);
        public static readonly TelemetryId EngineTorque = new TelemetryId("EngineTorque", 22);
        public static readonly TelemetryId Retarder = new TelemetryId("Retarder", 23);
        public static readonly TelemetryId FuelConsumption = new TelemetryId("FuelConsumption", 24);
        /// <summary>
        /// AverageFuelConsumption (25) and FuelConsumption (24) are two columns; so is FuelRate
        /// (37), further down.
        /// </summary>
        public static readonly TelemetryId AverageFuelConsumption = new TelemetryId("AverageFuelConsumption", 25);
        public static readonly TelemetryId BrakeTrailer = new TelemetryId("BrakeTrailer", 26);
        public static readonly TelemetryId BusFrontDoor = new TelemetryId("BusFrontDoor", 27);
        public static readonly TelemetryId BusBackDoors = new TelemetryId("BusBackDoors", 28);
        public static readonly TelemetryId TrailerDoor = new TelemetryId("TrailerDoor", 29);
        public static readonly TelemetryId FifthWheel = new TelemetryId("FifthWheel", 30);
        public static readonly TelemetryId FrontFogLights = new TelemetryId("FrontFogLights", 31);
        public static readonly TelemetryId RearFogLights = new TelemetryId("RearFogLights", 32);
        /// <summary>
        /// GearInSecuencial (33) and ManualGear (34) are columns of their own, apart from GearShift
        /// (8).
        /// </summary>
        public static readonly TelemetryId GearInSecuencial = new TelemetryId("GearInSecuencial", 33);
        public static readonly TelemetryId ManualGear = new TelemetryId("ManualGear", 34);
        public static readonly TelemetryId Range = new TelemetryId("Range", 35);
        public static readonly TelemetryId Emissions = new TelemetryId("Emissions", 36);
        public static readonly TelemetryId FuelRate = new TelemetryId("FuelRate", 37);
        public static readonly TelemetryId Abs = new TelemetryId("Abs", 38);
        public static readonly TelemetryId Asr = new TelemetryId("Asr", 39);
        public static readonly TelemetryId Esp = new TelemetryId("Esp", 40);
        public static readonly TelemetryId DifferentialLock = new TelemetryId("DifferentialLock", 41);
        /// <summary>
        /// FrontBrake and RearBrake take 42 and 43, apart from BrakePedal at 6 and HandBrake at 15.
        /// </summary>
        public static readonly TelemetryId FrontBrake = new TelemetryId("FrontBrake", 42);
        public static readonly TelemetryId RearBrake = new TelemetryId("RearBrake", 43);
        public static readonly TelemetryId Kickstand = new TelemetryId("Kickstand", 44);
        public static readonly TelemetryId SnowVolume = new TelemetryId("SnowVolume", 45);
        public static readonly TelemetryId RightShovelAngle = new TelemetryId("RightShovelAngle", 46);
        public static readonly TelemetryId LeftShovelAngle = new TelemetryId("LeftShovelAngle", 47);
        public static readonly TelemetryId ShovelHeight = new TelemetryId("ShovelHeight", 48);
        public static readonly TelemetryId AmountOfSalt = new TelemetryId("AmountOfSalt", 49);
        public static readonly TelemetryId RotaryLight = new TelemetryId("RotaryLight", 50);
        public static readonly TelemetryId FloatingMode = new TelemetryId("FloatingMode", 51);
        /// <summary>
        /// SaltSpread, at 52, holds the highest id in use.
        /// </summary>
        public static readonly TelemetryId SaltSpread = new TelemetryId("SaltSpread", 52);
    }
}
