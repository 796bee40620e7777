/*
 * Carries the values read out of a driving session as strings, each mapped to an upper-case XML
 * element, plus two logs: infraction errors under INFRACTIONS and events under EVENTS. Because the
 * values are strings, they are stored and serialized exactly as given, with no parsing or unit
 * conversion here. The two log lists are public fields with no initializer, so they stay null
 * until they are set or filled during deserialization.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TellaDor
{
	/// <summary>
	/// The available data to extract from the simulator.
	/// Use this class for RAI (Room Assistant Independent) exercise results
	/// </summary>
	public class FreeExerciseResults
	{
		/// <summary>
		/// XmlSerializer needs this parameterless constructor to create instances while reading.
		/// </summary>
		public FreeExerciseResults()
		{
		}
        
		#region ExerciseValues
		[XmlElement("DRIVING_TIME")]
		public string DrivingTime { get; set; }
		[XmlElement("SPEED")]
		public string Speed { get; set; }
		[XmlElement("DISTANCE_TRAVELED")]
		public string DistanceTraveled { get; set; }
		/// <summary>
		/// The C# name Fuel maps to the FUEL_CONSUMPTION element, so XML readers must look for that
		/// name rather than FUEL.
		/// </summary>
		[XmlElement("FUEL_CONSUMPTION")]
		public string Fuel { get; set; }
		[XmlElement("EMISSIONS")]
		public string Emissions { get; set; }
		[XmlElement("RANGE")]
		public string Range { get; set; }
		[XmlElement("GEARSHIFTS")]
		public string Gears { get; set; }
		[XmlElement("CLUTCHES")]
		public string Clutches { get; set; }
		[XmlElement("GAS_TIME")]
		public string GasTime { get; set; }
		[XmlElement("CLUTCH_TIME")]
		public string ClutchTime { get; set; }
		[XmlElement("BRAKE_TIME")]
		public string BrakeTime { get; set; }
		[XmlElement("WRONG_GEARSHIFTS")]
		public string WrongGearShifts { get; set; }
		/// <summary>
		/// One time value per gear position, from GEAR_BACK_2_TIME and GEAR_BACK_1_TIME through
		/// GEAR_0_TIME up to GEAR_16_TIME, nineteen slots in all.
		/// </summary>
		[XmlElement("GEAR_BACK_2_TIME")]
		public string GearTimeB2 { get; set; }
		[XmlElement("GEAR_BACK_1_TIME")]
		public string GearTimeB1 { get; set; }
		[XmlElement("GEAR_0_TIME")]
		public string GearTime0 { get; set; }
		[XmlElement("GEAR_1_TIME")]
		public string GearTime1 { get; set; }
		[XmlElement("GEAR_2_TIME")]
		public string GearTime2 { get; set; }
		[XmlElement("GEAR_3_TIME")]
		public string GearTime3 { get; set; }
		[XmlElement("GEAR_4_TIME")]
		public string GearTime4 { get; set; }
		[XmlElement("GEAR_5_TIME")]
		public string GearTime5 { get; set; }
		[XmlElement("GEAR_6_TIME")]
		public string GearTime6 { get; set; }
		[XmlElement("GEAR_7_TIME")]
		public string GearTime7 { get; set; }
		[XmlElement("GEAR_8_TIME")]
		public string GearTime8 { get; set; }
		[XmlElement("GEAR_9_TIME")]
		public string GearTime9 { get; set; }
		[XmlElement("GEAR_10_TIME")]
		public string GearTime10 { get; set; }
		[XmlElement("GEAR_11_TIME")]
		public string GearTime11 { get; set; }
		[XmlElement("GEAR_12_TIME")]
		public string GearTime12 { get; set; }
		[XmlElement("GEAR_13_TIME")]
		public string GearTime13 { get; set; }
		[XmlElement("GEAR_14_TIME")]
		public string GearTime14 { get; set; }
		[XmlElement("GEAR_15_TIME")]
		public string GearTime15 { get; set; }
		[XmlElement("GEAR_16_TIME")]
		public string GearTime16 { get; set; }
		/// <summary>
		/// FuelRate and AccumulatedConsumption are separate elements from FUEL_CONSUMPTION above;
		/// this class does not derive one value from another.
		/// </summary>
		[XmlElement("FUEL_RATE")]
		public string FuelRate { get; set; }
		[XmlElement("ACCUMULATED_CONSUMPTION")]
		public string AccumulatedConsumption { get; set; }
		[XmlElement("SNOW_VOL")]
		public string SnowVol { get; set; }


		/// <summary>
		/// History log for errors/accumulated and non accumulated errors
		/// </summary>
		/// <value>The infractions.</value>
		[XmlArray("INFRACTIONS")]
		[XmlArrayItem("INFRACTION_ERROR")]
		public List<InfractionHistoryLog> infractions;

		/// <summary>
		/// History log of all situations from the beginning of the drive
		/// </summary>
		/// <value>The events.</value>
		[XmlArray("EVENTS")]
		[XmlArrayItem("EVENT")]
		public List<EventHistory> events;
		#endregion
		/// <summary>
		/// Sums up only driving time, distance and speed; the other values and both logs are left
		/// out of the text.
		/// </summary>
		public override string ToString()
		{
			return string.Format("DrivingTime: {0}, DistanceTraveled: {1}, Speed: {2}", DrivingTime, DistanceTraveled, Speed);
		}

	}
}
