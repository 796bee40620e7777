/*
 * Motorbike pedal graph: four channels, front brake, rear brake, throttle and clutch, each with
 * its own toggle. Toggle handlers call ShowChannel with indices 0 to 3, which must match the order
 * of the AddChannel calls in CreateChannels, or the wrong series would hide.
 */
using TellaDor.HUD;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    internal class MotorbikePedalsGraphManager : TelemetryGraphManager
    {
        public Selectable FrontBrakeToggle;
        public Selectable BackBrakeToggle;
        public Selectable AcceleratorToggle;
        public Selectable ClutchToggle;

        /// <summary>
        /// All four fields must hold Toggles for these casts to succeed.
        /// </summary>
        void Start()
        {
            ((Toggle)FrontBrakeToggle).onValueChanged.AddListener(OnFrontBrakeValueChanged);
            ((Toggle)BackBrakeToggle).onValueChanged.AddListener(OnBackBrakeValueChanged);
            ((Toggle)AcceleratorToggle).onValueChanged.AddListener(OnAcceleratorValueChanged);
            ((Toggle)ClutchToggle).onValueChanged.AddListener(OnClutchValueChanged);
        }

        /// <summary>
        /// The bool argument is ignored; isOn is read from the toggle itself.
        /// </summary>
        void OnFrontBrakeValueChanged(bool status)
        {
            ShowChannel(0, ((Toggle)FrontBrakeToggle).isOn);
        }

        void OnBackBrakeValueChanged(bool status)
        {
            ShowChannel(1, ((Toggle)BackBrakeToggle).isOn);
        }

        void OnAcceleratorValueChanged(bool status)
        {
            ShowChannel(2, ((Toggle)AcceleratorToggle).isOn);
        }

        void OnClutchValueChanged(bool status)
        {
            ShowChannel(3, ((Toggle)ClutchToggle).isOn);
        }


        /// <summary>
        /// The order gives the indices: front brake 0, rear brake 1, gas 2 and clutch 3.
        /// </summary>
        protected override void CreateChannels()
        {
            base.AddChannel(Color.blue, TelemetryId.FrontBrake, false);
            base.AddChannel(Color.red, TelemetryId.RearBrake, false);
            base.AddChannel(Color.green, TelemetryId.GasPedal, false);
            base.AddChannel(Color.yellow, TelemetryId.ClutchPedal, false);
        }
    }
}
