/*
 * Graph manager with a single channel, index 0, for snow volume; it has no toggles.
 */
using TellaDor.HUD;
using TellaDor.Services.Telemetry;
using UnityEngine;

namespace TellaDor.HUD
{
    internal class SnowVolumeGraphManager : TelemetryGraphManager
    {

        protected override void CreateChannels()
        {
            base.AddChannel(Color.blue, TelemetryId.SnowVolume, false);
        }
    }
}
