/*
 * Network message that names which light is on for a traffic light, identified by an integer id.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
	public class TrafficLightNetMessage : BaseNetMessage
	{
        public TSTrafficLight.LightType lightOn;
        public int trafficLightId;

		public TrafficLightNetMessage() : base()
        {

        }

		public TrafficLightNetMessage(int id, TSTrafficLight.LightType lightOn) : base()
        {
            this.lightOn = lightOn;
            this.trafficLightId = id;
        }

        /// <summary>
        /// The light type crosses the wire as an Int32 and is cast back, so both ends need the same
        /// enum numbering.
        /// </summary>
        public override void Deserialize(NetworkReader reader)
        {
            trafficLightId = reader.ReadInt32();
            lightOn = (TSTrafficLight.LightType) reader.ReadInt32();
        }
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(trafficLightId);
            writer.Write((int)lightOn);
        }
    }
}
