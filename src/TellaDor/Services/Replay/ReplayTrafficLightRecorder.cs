/*
 * Records traffic light states. Init snapshots every scene LogicTrafficLight that has a
 * greenLight, keyed by _id, and HasToRecord compares each light's current state with its stored
 * entry. DoRecord copies the current states into the entries and writes them as one frame. The
 * default data is the number of tracked lights.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficLightRecorder : ReplayBaseRecorder
    {
        List<LogicTrafficLight> allTrafficLights = new List<LogicTrafficLight>();
        List<ReplayTrafficLightData> currentStatus = new List<ReplayTrafficLightData>();
        Dictionary<int, ReplayTrafficLightData> lightsMap = new Dictionary<int, ReplayTrafficLightData>();

        public override RecorderID ID
        {
            get { return RecorderID.TRAFFIC_LIGHTS; }
        }

        protected override void Init()
        {
            // Lights without a greenLight are left out and never recorded.
            allTrafficLights = UnityEngine.Object.FindObjectsOfType<LogicTrafficLight>().Where(tl => ObjectUtil.IsNotNull(tl.greenLight)).ToList();

            foreach (LogicTrafficLight trafficLight in allTrafficLights)
            {
                var data = new ReplayTrafficLightData(trafficLight.LightOn(), trafficLight._id);
                currentStatus.Add(data);
                // Dictionary.Add throws on a repeated key, so each tracked light must have its own
                // _id.
                lightsMap.Add(trafficLight._id, data);
            }
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)currentStatus.Count);
        }

        protected override void DoRecord()
        {
            // States are refreshed before the frame is built, so the written frame and later
            // comparisons use the same values.
            UpdateStatus();
            ReplayMultipleTrafficLightData data = new ReplayMultipleTrafficLightData(currentStatus);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return AnyLightHasChanged();
        }

        bool AnyLightHasChanged()
        {
            foreach (LogicTrafficLight trafficLight in allTrafficLights)
            {
                ReplayTrafficLightData trafficLightReplayStatus = lightsMap[trafficLight._id];
                // Returns on the first differing light; one change records all lights.
                if (trafficLight.LightOn() != trafficLightReplayStatus.LightType)
                    return true;
            }
            return false;
        }

        void UpdateStatus()
        {
            foreach (LogicTrafficLight trafficLight in allTrafficLights)
            {
                ReplayTrafficLightData trafficLightReplayStatus = lightsMap[trafficLight._id];
                trafficLightReplayStatus.LightType = trafficLight.LightOn();
            }
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }
        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // Sets this recorder's Rate over the base default.
            Rate = 8;
        }
    }
}
