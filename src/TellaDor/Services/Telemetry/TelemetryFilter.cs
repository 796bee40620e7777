/*
 * Asset listing TelemetryId integer ids that TelemetryConfig.GetConfig leaves out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Telemetry
{
    public class TelemetryFilter : ScriptableObject
    {
        public List<int> idsToAvoid;
    }
}
