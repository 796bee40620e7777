/*
 * Sends an environment configuration between stations as a UNET message. The constructor fills the
 * four fields, Serialize writes them, and Deserialize on the receiver restores them in the same
 * order.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    /// <summary>
    /// The daytime, weather, ambient and intensity of the environment; the wire form is four
    /// shorts in that order.
    /// </summary>
    public class EnvironmentConfigurationNetMessage : BaseNetMessage
    {
        public TDaytime daytime;
        public TWeather weather;
        public TAmbient ambient;
        public TIntensity intensity;

        public EnvironmentConfigurationNetMessage() { }

        public EnvironmentConfigurationNetMessage(TDaytime daytime, TWeather weather, TAmbient ambient, TIntensity intensity)
        {
            this.daytime = daytime;
            this.weather = weather;
            this.ambient = ambient;
            this.intensity = intensity;
        }

        public override void Deserialize(NetworkReader reader)
        {
            // Must read in exactly the order Serialize writes; swapping two lines would put one
            // enum's value into another field.
            daytime = (TDaytime)reader.ReadInt16();
            weather = (TWeather)reader.ReadInt16();
            ambient = (TAmbient)reader.ReadInt16();
            intensity = (TIntensity)reader.ReadInt16();
        }

        public override void Serialize(NetworkWriter writer)
        {
            // Each enum is cast to a 16-bit short, so only values within the short range survive
            // the round trip.
            writer.Write((short)daytime);
            writer.Write((short)weather);
            writer.Write((short)ambient);
            writer.Write((short)intensity);
        }
    }
}
