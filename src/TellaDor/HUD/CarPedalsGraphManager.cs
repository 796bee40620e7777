/*
 * Pedal graph for a car: three channels, with one toggle for each channel that controls whether it
 * is shown. Each toggle index matches the order in which its channel is added in CreateChannels.
 */
using TellaDor.HUD;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    internal class CarPedalsGraphManager : TelemetryGraphManager
    {

        public Selectable BrakeToggle;
        public Selectable AcceleratorToggle;
        public Selectable ClutchToggle;


        /// <summary>
        /// Each Selectable must really be a Toggle, or this cast throws InvalidCastException.
        /// </summary>
        void Start()
        {
            ((Toggle)BrakeToggle).onValueChanged.AddListener(OnBrakeValueChanged);
            ((Toggle)AcceleratorToggle).onValueChanged.AddListener(OnAcceleratorValueChanged);
            ((Toggle)ClutchToggle).onValueChanged.AddListener(OnClutchValueChanged);
        }

        /// <summary>
        /// The event argument is ignored; the toggle's isOn is read again, and it gives the same
        /// value.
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


        /// <summary>
        /// The order here fixes the indices: brake is 0, accelerator 1 and clutch 2.
        /// </summary>
        protected override void CreateChannels()
        {
            base.AddChannel(Color.red, TelemetryId.BrakePedal, false);
            base.AddChannel(Color.green, TelemetryId.GasPedal, false);
            base.AddChannel(Color.yellow, TelemetryId.ClutchPedal, false);
        }
    }
}
