/*
 * Pedal graph for a generic vehicle with four toggled channels: brake, accelerator, clutch and
 * hand brake. It follows the pattern of the other pedal managers, where each toggle's handler
 * index must equal the position of its channel in CreateChannels.
 */
using TellaDor.HUD;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    internal class VehiclePedalsGraphManager : TelemetryGraphManager
    {
        public Selectable BrakeToggle;
        public Selectable AcceleratorToggle;
        public Selectable ClutchToggle;
        public Selectable HandBrakeToggle;


        /// <summary>
        /// Each of the four fields must hold a Toggle; otherwise the cast throws when Start runs.
        /// </summary>
        void Start()
        {
            ((Toggle)BrakeToggle).onValueChanged.AddListener(OnBrakeValueChanged);
            ((Toggle)AcceleratorToggle).onValueChanged.AddListener(OnAcceleratorValueChanged);
            ((Toggle)ClutchToggle).onValueChanged.AddListener(OnClutchValueChanged);
            ((Toggle)HandBrakeToggle).onValueChanged.AddListener(OnHandBrakeValueChanged);
        }

        /// <summary>
        /// Reads isOn from the toggle rather than the status argument; both carry the same value.
        /// </summary>
        void OnBrakeValueChanged(bool status)
        {
            ShowChannel(0, ((Toggle)BrakeToggle).isOn);
        }

        void OnAcceleratorValueChanged(bool status)
        {
            ShowChannel(1, ((Toggle)AcceleratorToggle).isOn);
        }

        void OnClutchValueChanged(bool status)
        {
            ShowChannel(2, ((Toggle)ClutchToggle).isOn);
        }

        void OnHandBrakeValueChanged(bool status)
        {
            // Channel 3 is the fourth channel added, which reads TelemetryId.HandBrake.
            ShowChannel(3, ((Toggle)HandBrakeToggle).isOn);
        }


        /// <summary>
        /// Indices follow call order: brake 0, gas 1, clutch 2, hand brake 3. All four share the
        /// primary Y axis.
        /// </summary>
        protected override void CreateChannels()
        {
            base.AddChannel(Color.red, TelemetryId.BrakePedal, false);
            base.AddChannel(Color.green, TelemetryId.GasPedal, false);
            base.AddChannel(Color.yellow, TelemetryId.ClutchPedal, false);
            base.AddChannel(Color.blue, TelemetryId.HandBrake, false);
        }
    }
}
