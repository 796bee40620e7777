/*
 * Replays traffic light states. LoadData reads a short light count and index-tagged frames until
 * an index of -1. For each frame entry, Play finds the matching LogicTrafficLight in the scene by
 * _id and switches it to the recorded light.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Replay.DataTypes;
using System.IO;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficLightPlayer : ReplayBasePlayer<ReplayMultipleTrafficLightData>
    {
        int length;
        List<LogicTrafficLight> allTrafficLights = new List<LogicTrafficLight>();

        public override void InitPlayer()
        {
            // Takes every LogicTrafficLight in the scene, without the greenLight filter the
            // recorder applies; entries are matched by _id, so lights that were not recorded are
            // simply never matched.
            allTrafficLights = UnityEngine.Object.FindObjectsOfType<LogicTrafficLight>().ToList();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (int index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                ReplayMultipleTrafficLightData data = new ReplayMultipleTrafficLightData(length);
                data.Read(reader);
                RecordData.Add(index, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ReplayMultipleTrafficLightData data = RecordData.Get(index);

            foreach (ReplayTrafficLightData lightData in data.Lights)
            {
                // Linear search for each entry; entries whose _id is not found are skipped.
                LogicTrafficLight trafficLight = allTrafficLights.FirstOrDefault(tl => tl._id == lightData.TrafficLightId);
                if (ObjectUtil.IsNull(trafficLight))
                    continue;
                trafficLight.SetTrafficLightOn(lightData.LightType);
            }
        }

        protected override void DoDestroy()
        {
            allTrafficLights.Clear();
            allTrafficLights = null;
        }
    }
}
