/*
 * Fuel and emissions graph with three toggled channels; emissions are plotted against the second Y
 * axis, unlike the two fuel series.
 */
using TellaDor.HUD;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    internal class ConsumptionEmissionsGraphManager : TelemetryGraphManager

    {
        public Selectable AverageFuelToggle;
        public Selectable FuelToggle;
        public Selectable EmissionToggle;

        /// <summary>
        /// The cast requires every field to hold a Toggle. Each handler shows or hides the channel
        /// at the same index it has in CreateChannels.
        /// </summary>
        void Start()
        {
            ((Toggle)AverageFuelToggle).onValueChanged.AddListener(OnAverageFuelValueChanged);
            ((Toggle)FuelToggle).onValueChanged.AddListener(OnFuelValueChanged);
            ((Toggle)EmissionToggle).onValueChanged.AddListener(OnEmissionValueChanged);
        }

        void OnAverageFuelValueChanged(bool status)
        {
            ShowChannel(0, ((Toggle)AverageFuelToggle).isOn);
        }

        void OnFuelValueChanged(bool status)
        {
            ShowChannel(1, ((Toggle)FuelToggle).isOn);
        }

        void OnEmissionValueChanged(bool status)
        {
            ShowChannel(2, ((Toggle)EmissionToggle).isOn);
        }

        /// <summary>
        /// Indices here are average fuel 0, fuel 1 and emissions 2; only emissions passes true for
        /// useSecondYaxis.
        /// </summary>
        protected override void CreateChannels()
        {
            base.AddChannel(Color.blue, TelemetryId.AverageFuelConsumption, false);
            base.AddChannel(Color.yellow, TelemetryId.FuelConsumption, false);
            base.AddChannel(Color.red, TelemetryId.Emissions, true);
        }
    }
}
