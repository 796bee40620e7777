// Stand-in for Unity's legacy UnityEngine.Network (the networking before UNet), of which the code reads
// only the clock.
namespace UnityEngine
{
    public sealed class Network
    {
        /// <summary>Seconds since the player started (the player's unscaled clock).</summary>
        public static double time => Time.realtimeSinceStartup;
    }
}
