/*
 * One traffic light's light type and id for replay, both written as 16-bit values.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    #region Data Types

    public class ReplayTrafficLightData : ReplayBaseData
    {
        public TSTrafficLight.LightType LightType { get; set; }
        public int TrafficLightId { get; private set; }

        public ReplayTrafficLightData() { }
        public ReplayTrafficLightData(TSTrafficLight.LightType lightType, int trafficLightId)
        {
            this.LightType = lightType;
            this.TrafficLightId = trafficLightId;
        }

        /// <summary>
        /// The id is stored in 16 bits, so ids above 32767 do not read back unchanged: 40000 is
        /// read as -25536.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            LightType = (TSTrafficLight.LightType)reader.ReadInt16();
            TrafficLightId = reader.ReadInt16();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write((short)LightType);
            writer.Write((short)TrafficLightId);
        }

        /// <summary>
        /// Equal only when both the light type and the id match.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayTrafficLightData o = obj as ReplayTrafficLightData;

            if (o.LightType != LightType)
                return false;

            if (o.TrafficLightId != TrafficLightId)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {

        }
    }
    #endregion
}
