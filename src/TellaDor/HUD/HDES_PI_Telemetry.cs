/*
 * One CanvasGroup for the telemetry view.
 */
using UnityEngine;

namespace TellaDor.HUD{
    public class HDES_PI_Telemetry : AbstractHComponentDescriptor {
        public CanvasGroup TelemetryCanvasGroup;
    }
}
