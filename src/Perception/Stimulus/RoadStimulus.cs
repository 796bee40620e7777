/*
 * Tracks the lane the vehicle is on and the lane it was on before. Refresh takes a newer road
 * stimulus: a forced one replaces the lane at once, and a lane with a connector starts a crossing
 * and holds the current lane. An ordinary lane is taken only when the two detection times are more
 * than 2 seconds apart. Update then lets the previous lane catch up with the current one 4 seconds
 * after the last accepted refresh.
 */
using System.Collections.Generic;
using Perception.Awareness;
using UnityEngine;

namespace Perception.Stimulus
{
	public class RoadStimulus : StimulusBase
    {
        const float LifeTime = 4f;
        private const float thresholdTime = 2f;
        public TellaDor.Services.LaneInfo lastLaneInfo;
		public TellaDor.Services.LaneInfo currentLaneInfo;

		public bool startCrossing;
		public bool forceUpdate;
		public bool isBridge;

		public RoadStimulus(TellaDor.Services.LaneInfo laneInfo, IAwareness awareness) : base(Type.Traffic_Road, awareness)
		{
			// The copy serves as both lanes, so a new stimulus starts with no lane change.
			lastLaneInfo = new TellaDor.Services.LaneInfo(laneInfo);
			currentLaneInfo = lastLaneInfo;
            startCrossing = false;
            isBridge = currentLaneInfo.Lane.laneAuxInfo.HasValue(TSLaneInfo.LaneTypeInfo.Bridge);
		}

		public RoadStimulus(TellaDor.Services.LaneInfo laneInfo, IAwareness awareness, bool forceUpdate) : base(Type.Traffic_Road, awareness)
		{
			lastLaneInfo = new TellaDor.Services.LaneInfo(laneInfo);
			currentLaneInfo = lastLaneInfo;
			this.forceUpdate = forceUpdate;
            startCrossing = false;
            isBridge = currentLaneInfo.Lane.laneAuxInfo.HasValue(TSLaneInfo.LaneTypeInfo.Bridge);
        }

		public List<TSLaneInfo.VehicleType> ValidVehicles { get { return currentLaneInfo.AllowedVehicleTypes; } }

        public override object Source
		{
			get { return currentLaneInfo; }
		}	

		/// <summary>
		/// Any other source counts as the same.
		/// </summary>
		public override bool IsSameSource(object other)
		{
			return true;
		}

		public override void Refresh(StimulusBase stimulus)
		{
			if (stimulus is RoadStimulus)
			{
				// A forced update (the vehicle put on the road, as by a respawn) replaces the lane at
				// once, skipping the crossing and time filters, and leaves isBridge unchanged; the
				// vehicle did not drive there, so the new lane is the last one too (no lane change).
				if (((RoadStimulus)stimulus).forceUpdate)
				{
					base.Refresh(stimulus);
					currentLaneInfo = ((RoadStimulus)stimulus).currentLaneInfo;
					lastLaneInfo = currentLaneInfo;
					return;
				}

                if (!startCrossing && ObjectUtil.IsNotNull(((RoadStimulus)stimulus).currentLaneInfo.Connector))
                {
					startCrossing = true;
                }

                if (ObjectUtil.IsNull(((RoadStimulus)stimulus).currentLaneInfo.Connector))
                {
                    startCrossing = false;

                    // Example: this stimulus stamped at 10 s and the incoming one at 11.5 s differ
                    // by 1.5, so the lane is kept; at 12.5 s it is taken, and base.Refresh
                    // restamps this one.
                    if (Mathf.Abs(((RoadStimulus)stimulus).detectedTimeStamp - detectedTimeStamp) > thresholdTime)
                    {
                        base.Refresh(stimulus);
                        lastLaneInfo = currentLaneInfo;
                        currentLaneInfo = ((RoadStimulus)stimulus).currentLaneInfo;
                        isBridge = ((RoadStimulus)stimulus).isBridge;
                    }
				}
			}
		}

		public override void Update()
		{
			if (ObjectUtil.IsNotNull(Source))
            {
				// The last lane differs from the current one only after an accepted change, and
				// that difference lasts about 4 seconds.
				if (lastLaneInfo != currentLaneInfo && Time.timeSinceLevelLoad - detectedTimeStamp > LifeTime)
                    lastLaneInfo = currentLaneInfo;
            }
		}
	}
}
