namespace TellaDor.Services.Statistics
{
    /// <summary>
    /// Names one statistic of the exercise results. The header is its key in the results'
    /// statistics and the element name of its XML node, so it is a valid XML name and used once.
    /// </summary>
    [System.Serializable]
    public class StatisticId
    {
        public string Header;

        public StatisticId(string header)
        {
            Header = header;
        }

        public override string ToString()
        {
            return Header;
        }

        public static StatisticId DrivingTime = new StatisticId("DrivingTime");
        public static StatisticId DistanceTraveled = new StatisticId("DistanceTraveled");
        public static StatisticId AverageSpeed = new StatisticId("AverageSpeed");
        public static StatisticId AccumulateEmissions = new StatisticId("AccumulateEmissions");
        public static StatisticId AverageFuelConsumption = new StatisticId("AverageFuelConsumption");
        public static StatisticId Range = new StatisticId("Range");
        /// <summary>
        /// Counted from the gear key of the bus, whose name it carries: its counter tells the gear
        /// key's notifications from the others by this header.
        /// </summary>
        public static StatisticId GearNumberOfChanges = new StatisticId("Gear");
        public static StatisticId Clutches = new StatisticId("Clutches");
        public static StatisticId GasTime = new StatisticId("GasTime");
        public static StatisticId ClutchTime = new StatisticId("ClutchTime");
        public static StatisticId BrakeTime = new StatisticId("BrakeTime");
        public static StatisticId WrongGearShifts = new StatisticId("WrongGearShifts");
        public static StatisticId GearBack2Time = new StatisticId("GearBack2Time");
        public static StatisticId GearBack1Time = new StatisticId("GearBack1Time");
        public static StatisticId Gear0Time = new StatisticId("Gear0Time");
        public static StatisticId Gear1Time = new StatisticId("Gear1Time");
        public static StatisticId Gear2Time = new StatisticId("Gear2Time");
        public static StatisticId Gear3Time = new StatisticId("Gear3Time");
        public static StatisticId Gear4Time = new StatisticId("Gear4Time");
        public static StatisticId Gear5Time = new StatisticId("Gear5Time");
        public static StatisticId Gear6Time = new StatisticId("Gear6Time");
        public static StatisticId Gear7Time = new StatisticId("Gear7Time");
        public static StatisticId Gear8Time = new StatisticId("Gear8Time");
        public static StatisticId Gear9Time = new StatisticId("Gear9Time");
        public static StatisticId Gear10Time = new StatisticId("Gear10Time");
        public static StatisticId Gear11Time = new StatisticId("Gear11Time");
        public static StatisticId Gear12Time = new StatisticId("Gear12Time");
        public static StatisticId Gear13Time = new StatisticId("Gear13Time");
        public static StatisticId Gear14Time = new StatisticId("Gear14Time");
        public static StatisticId Gear15Time = new StatisticId("Gear15Time");
        public static StatisticId Gear16Time = new StatisticId("Gear16Time");
        public static StatisticId FuelRate = new StatisticId("FuelRate");
        public static StatisticId AccumulatedConsumption = new StatisticId("AccumulatedConsumption");
        public static StatisticId SnowVol = new StatisticId("SnowVol");
    }
}
