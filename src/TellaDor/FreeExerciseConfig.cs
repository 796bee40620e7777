using System.Collections.Generic;
using System.Xml.Serialization;

namespace TellaDor
{
	/// <summary>
	/// Exercise configuration that is only going to be used by Room Assistant Independent (RAI)
	/// 
	/// All the exercise parameters need to remain as strings because are used to 
	/// check with a Regex in order to process the proper input of the data
	/// and as well provide a decent error message when an error has occurred
	/// in the input
	/// </summary>
	public class FreeExerciseConfig
	{
		public FreeExerciseConfig()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TellaDor.FreeExerciseConfig"/> class.
		/// </summary>
		/// <param name="parameters">Parameters.</param>
		public FreeExerciseConfig(Dictionary<string, string> parameters)
		{
			// Keys absent from the dictionary leave the property null, which XmlSerializer then
			// omits.
			Scenario = SetParameter("SCENARIO", parameters);
			SpawnPoint = SetParameter("SPAWN_POINT", parameters);
			SessionTime = SetParameter("SESSION_TIME", parameters);
			SnowThickness = SetParameter("SNOW_THICKNESS", parameters);

			DayTime = SetParameter("DAYTIME", parameters);
			// Looked up with an empty key, so it is null unless the dictionary holds an entry
			// under the empty string.
			DaySpeed = SetParameter(string.Empty, parameters);

			WindDirection = SetParameter("WIND_DIRECTION", parameters);
			WindIntensity = SetParameter("WIND_INTENSITY", parameters);

			WeatherType = SetParameter("WEATHER_TYPE", parameters);
			WeatherIntensity = SetParameter("WEATHER_INTENSITY", parameters);

			VehicleType = SetParameter("VEHICLE_TYPE", parameters);
			TransmissionType = SetParameter("TRANSMISSION_TYPE", parameters);

			// Read from F_TIRES_PRESSURE but serialized as F_WHEEL_PRESSURE, so the input key and
			// XML element name differ.
			FWheelPressure = SetParameter("F_TIRES_PRESSURE", parameters);
			// Read from R_TIRES_PRESSURE but serialized as R_WHEEL_PRESSURE.
			RWheelPressure = SetParameter("R_TIRES_PRESSURE", parameters);

			ABS = SetParameter("ABS", parameters);
			ASR = SetParameter("ASR", parameters);
			ESP = SetParameter("ESP", parameters);
			SpeedLimiter = SetParameter("SPEED_LIMITER", parameters);
			CruiseSpeed = SetParameter("CRUISE_SPEED", parameters);
			BlindSpotSensor = SetParameter("BLIND_SPOT_SENSOR", parameters);
			ParkingSensor = SetParameter("PARKING_SENSOR", parameters);

			Fuel = SetParameter("FUEL", parameters);

			PositionCharge = SetParameter("POSITION_CHARGE", parameters);
			LateralPositionCharge = SetParameter("LAT_POSITION_CHARGE", parameters);
			VerticalPositionCharge = SetParameter("VERT_POSITION_CHARGE", parameters);
			WeightCharge = SetParameter("WEIGHT_CHARGE", parameters);
			ChargeViscosity = SetParameter("CHARGE_VISCOSITY", parameters);
			ChargeType = SetParameter("CHARGE_TYPE", parameters);

			PedestrianIntensity = SetParameter("PEDESTRIAN_INTENSITY", parameters);
			PedestrianType = SetParameter("PEDESTRIAN_TYPE", parameters);

			TrafficIntensity = SetParameter("TRAFFIC_INTENSITY", parameters);
			TrafficStress = SetParameter("TRAFFIC_STRESS", parameters);

			// These fields all use the empty key, so they receive the same value, or all stay
			// null.
			Beer = SetParameter(string.Empty, parameters);
			Wine = SetParameter(string.Empty, parameters);
			Champagne = SetParameter(string.Empty, parameters);
			Vodka = SetParameter(string.Empty, parameters);
			Whiskey = SetParameter(string.Empty, parameters);
			DriverWeight = SetParameter(string.Empty, parameters);
			IngestionTime = SetParameter(string.Empty, parameters);
			Ingestion_Speed = SetParameter(string.Empty, parameters);
			Fatigue = SetParameter(string.Empty, parameters);

		}

		/// <summary>
		/// Gets or sets the scenario.
		/// </summary>
		/// <value>The scenario.</value>
		[XmlElement("SCENARIO")]
		public string Scenario { get; set; }

		/// <summary>
		/// Gets or sets the spawn point.
		/// </summary>
		/// <value>The spawn point.</value>
		[XmlElement("SPAWN_POINT")]
		public string SpawnPoint { get; set; }

		/// <summary>
		/// Kept as a string so input can be validated with a pattern before conversion.
		/// </summary>
		[XmlElement("SESSION_TIME")]
		public string SessionTime { get; set; }

		/// <summary>
		/// Gets or sets the day time.
		/// </summary>
		/// <value>The daytime.</value>
		[XmlElement("DAYTIME")]
		public string DayTime { get; set; }

		/// <summary>
		/// Unused parameter. Normally it would be used to set the daytime to automatically 
		/// change during the day.
		/// </summary>
		/// <value>The day speed.</value>
		[XmlElement("DAYSPEED")]
		public string DaySpeed { get; set; }

		/// <summary>
		/// Gets or sets the type of the weather.
		/// </summary>
		/// <value>The type of the weather.</value>
		[XmlElement("WEATHER_TYPE")]
		public string WeatherType { get; set; }

		/// <summary>
		/// Gets or sets the weather intensity.
		/// </summary>
		/// <value>The weather intensity.</value>
		[XmlElement("WEATHER_INTENSITY")]
		public string WeatherIntensity { get; set; }

		/// <summary>
		/// Gets or sets the wind intensity.
		/// </summary>
		/// <value>The wind intensity.</value>
		[XmlElement("WIND_INTENSITY")]
		public string WindIntensity { get; set; }

		/// <summary>
		/// Gets or sets the wind direction.
		/// </summary>
		/// <value>The wind direction.</value>
		[XmlElement("WIND_DIRECTION")]
		public string WindDirection { get; set; }

		/// <summary>
		/// Gets or sets the type of the vehicle.
		/// </summary>
		/// <value>The type of the vehicle.</value>
		[XmlElement("VEHICLE_TYPE")]
		public string VehicleType { get; set; }

		/// <summary>
		/// Gets or sets the type of the transmission.
		/// </summary>
		/// <value>The type of the transmission.</value>
		[XmlElement("TRANSMISSION_TYPE")]
		public string TransmissionType { get; set; }

		/// <summary>
		/// Gets or sets the weight charge.
		/// </summary>
		/// <value>The weight charge.</value>
		[XmlElement("WEIGHT_CHARGE")]
		public string WeightCharge { get; set; }

		/// <summary>
		/// Gets or sets the position charge.
		/// </summary>
		/// <value>The position charge.</value>
		[XmlElement("POSITION_CHARGE")]
		public string PositionCharge { get; set; }

		/// <summary>
		/// Gets or sets the lateral position charge.
		/// </summary>
		/// <value>The lateral position charge.</value>
		[XmlElement("LAT_POSITION_CHARGE")]
		public string LateralPositionCharge { get; set; }

		/// <summary>
		/// Gets or sets the vertical position charge.
		/// </summary>
		/// <value>The vertical position charge.</value>
		[XmlElement("VERT_POSITION_CHARGE")]
		public string VerticalPositionCharge { get; set; }

		/// <summary>
		/// Gets or sets the type of the charge.
		/// </summary>
		/// <value>The type of the charge.</value>
		[XmlElement("CHARGE_TYPE")]
		public string ChargeType { get; set; }

		/// <summary>
		/// Gets or sets the charge viscosity.
		/// </summary>
		/// <value>The charge viscosity.</value>
		[XmlElement("CHARGE_VISCOSITY")]
		public string ChargeViscosity { get; set; }

		/// <summary>
		/// Gets or sets the front wheel pressure.
		/// </summary>
		/// <value>The front wheel pressure.</value>
		[XmlElement("F_WHEEL_PRESSURE")]
		public string FWheelPressure { get; set; }

		/// <summary>
		/// Gets or sets the rear wheel pressure.
		/// </summary>
		/// <value>The rear wheel pressure.</value>
		[XmlElement("R_WHEEL_PRESSURE")]
		public string RWheelPressure { get; set; }

		/// <summary>
		/// Gets or sets the pedestrian intensity.
		/// </summary>
		/// <value>The pedestrian intensity.</value>
		[XmlElement("PEDESTRIAN_INTENSITY")]
		public string PedestrianIntensity { get; set; }

		/// <summary>
		/// Gets or sets the type of the pedestrian.
		/// </summary>
		/// <value>The type of the pedestrian.</value>
		[XmlElement("PEDESTRIAN_TYPE")]
		public string PedestrianType { get; set; }

		/// <summary>
		/// Gets or sets the traffic intensity.
		/// </summary>
		/// <value>The traffic intensity.</value>
		[XmlElement("TRAFFIC_INTENSITY")]
		public string TrafficIntensity { get; set; }

		/// <summary>
		/// Gets or sets the traffic stress.
		/// </summary>
		/// <value>The traffic stress.</value>
		[XmlElement("TRAFFIC_STRESS")]
		public string TrafficStress { get; set; }

		/// <summary>
		/// Not set by the dictionary constructor, only by XML or direct assignment.
		/// </summary>
		[XmlElement("FINAL_REPETITION")]
		public string FinalRepetition { get; set; }

		[XmlElement("CAR_BREAKDOWN")]
		public string CarBreakdown { get; set; }

		[XmlElement("FUEL")]
		public string Fuel { get; set; }

		[XmlElement("BEER")]
		public string Beer { get; set; }

		[XmlElement("WINE")]
		public string Wine { get; set; }

		[XmlElement("CHAMPAGNE")]
		public string Champagne { get; set; }

		[XmlElement("VODKA")]
		public string Vodka { get; set; }

		[XmlElement("WHISKEY")]
		public string Whiskey { get; set; }

		[XmlElement("DRIVER_WEIGHT")]
		public string DriverWeight { get; set; }

		[XmlElement("INGESTION_TIME")]
		public string IngestionTime { get; set; }

		[XmlElement("INGESTION_SPEED")]
		public string Ingestion_Speed { get; set; }

		[XmlElement("FATIGUE")]
		public string Fatigue { get; set; }

		[XmlElement("ESP")]
		public string ESP { get; set; }

		[XmlElement("ABS")]
		public string ABS { get; set; }

		[XmlElement("ASR")]
		public string ASR { get; set; }

		[XmlElement("SPEED_LIMITER")]
		public string SpeedLimiter { get; set; }

		[XmlElement("CRUISE_SPEED")]
		public string CruiseSpeed { get; set; }

		[XmlElement("BLIND_SPOT_SENSOR")]
		public string BlindSpotSensor { get; set; }

		[XmlElement("PARKING_SENSOR")]
		public string ParkingSensor { get; set; }

		[XmlElement("SNOW_THICKNESS")]
		public string SnowThickness { get; set; }

		public override string ToString()
		{
			// Argument order must match the numbered placeholders; inserting a field means
			// renumbering the rest.
			return string.Format("[FreeExerciseConfig: Scenario={0}, DayTime={1}, DaySpeed={2}, WeatherType={3}, WeatherIntensity={4}, VehicleType={5}, TransmissionType={6}, ChargeViscosity={7}, FWheelPressure={8}, RWheelPressure={9}, PedestrianIntensity={10}, PedestrianType={11}, TrafficIntensity={12}, TrafficStress={13}, FinalRepetition={14}, CarBreakdown={15} Fuel={16}, Beer={17}, Wine={18}, Champagne={19}, Vodka={20}, Whiskey={21}, DriverWeight={22}, IngestionTime={23}, Ingestion_Speed ={24}, Fatigue={25}, SessionTime={26}, ESP={27}, ABS={28}, ASR={29}, SpeedLimiter={30}, CruiseSpeed={31}, BlindSpotSensor={32}, ParkingSensor={33}, SnowThickness={34}]",
				Scenario, DayTime, DaySpeed, WeatherType, WeatherIntensity, VehicleType, TransmissionType, ChargeViscosity, FWheelPressure, RWheelPressure, PedestrianIntensity, PedestrianType, TrafficIntensity, TrafficStress, FinalRepetition, CarBreakdown, Fuel, Beer, Wine, Champagne, Vodka, Whiskey, DriverWeight, IngestionTime, Ingestion_Speed, Fatigue, SessionTime, ESP, ABS, ASR, SpeedLimiter, CruiseSpeed, BlindSpotSensor, ParkingSensor, SnowThickness);
		}

		private string SetParameter(string key, Dictionary<string, string> parameters)
		{
			string value;
			// TryGetValue throws on a null key or a null dictionary.
			if (parameters.TryGetValue(key, out value))
			{
				return value;
			}
			else
			{
				return null;
			}
		}
	}
}
