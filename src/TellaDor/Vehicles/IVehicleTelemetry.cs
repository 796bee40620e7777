/*
 * Vehicle readings for mass, speed, position, stability, fuel, cargo, engine and distance, the
 * fuel and cargo figures grouped in their own interfaces.
 */
using UnityEngine;

namespace TellaDor.Vehicles {
  public interface IFuelStats {
    float Liters { get; }
    float LitersMax { get; }
    float Kg { get; }
    float Ratio { get; }
    float LitersPer100Km { get; }
    float LitersPer100KmAvg { get; }
  }

  public interface ICargoStats {
    float Kg { get; }
    float KgMax { get; }
    bool IsEmpty { get; }
    bool IsFull { get; }
    bool IsFilling { get; }
    bool IsDumping { get; }
    float Ratio { get; }
  }

	public interface IVehicleTelemetry {
		Vector3 CenterOfMass { get; }
		float Kg {get;}
		/// <summary>
		/// Squared speed, so compare it with a squared limit; a limit of 10 means testing against
		/// 100.
		/// </summary>
		float SpeedSqr { get; }
		float WorldAngle { get; }
		bool IsMoving { get;	}
		bool IsStable { get; }
		Vector3 WorldPosition { get; }
    IFuelStats FuelStats {get;}
    ICargoStats CargoStats {get;}
    float KgWithoutCargo {get;}
    float KgWithCargo {get;}
    int Kmh {get;}
    int Rpm {get;}
    float EngineCelsius {get;}
    /// <summary>
    /// The only settable member here, letting callers reset or restore the travelled distance.
    /// </summary>
    float TraveledKm {get;set;}
	}
}
