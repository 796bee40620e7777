/*
 * Wraps a nearby-vehicle event for the perceiver, exposing its distance, vehicle type and
 * emergency flag. The stimulus is forgotten 2 seconds after its last detection or refresh, and
 * Refresh swaps in the newer event.
 */
using Perception.Awareness;
using TellaDor.Services;
using UnityEngine;

namespace Perception.Stimulus
{
	public class TrafficVehicleStimulus : StimulusBase
	{
        const float LifeTime = 2f;

        private VehicleAroundEventsArg vehicle;

        public TrafficVehicleStimulus(VehicleAroundEventsArg vehicle, IAwareness awareness) : base(Type.Traffic_Vehicle, awareness)
		{
            this.vehicle = vehicle;
        }

        public float Distance { get { return vehicle.Distance; } }

        public TSLaneInfo.VehicleType VehicleType
        {
            get
            {
                return vehicle.TrafficVehicleData.VehicleType;
            }
        }

        public override object Source
		{
            get { return vehicle; }
		}

        public override bool IsSameSource(object other)
        {
            // Stimuli match by vehicle type alone, so two different vehicles of the same type
            // count as the same source.
            var aux = other as VehicleAroundEventsArg;
            return aux.TrafficVehicleData.VehicleType == this.vehicle.TrafficVehicleData.VehicleType;
        }

		/// <summary>
		/// The vehicle of the incoming stimulus replaces this one's, with its distance and kind.
		/// </summary>
		public override void Refresh(StimulusBase stimulus)
		{
			base.Refresh(stimulus);
			vehicle = ((TrafficVehicleStimulus)stimulus).vehicle;
		}

		public override bool ShouldBeForgotten()
		{
            return CurrentTime - detectedTimeStamp > LifeTime;
		}

        public bool IsEmergencyVehicle()
        {
            return vehicle.IsEmergencyCar;
        }
	}
}
