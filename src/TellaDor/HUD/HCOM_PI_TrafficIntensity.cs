/*
 * Keeps four traffic-intensity toggles in step with the traffic level. InitializeComponent selects
 * a toggle from the TRAFFIC_INTENSITY exercise parameter and hooks the traffic service's change
 * event and network errors; OnEnable and OnDisable reattach and detach both handlers. A TRAFFIC
 * network error shows the none toggle.
 */
using System;
using System.Globalization;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_PI_TrafficIntensity : InstructorHComponent
    {
        private HDES_PI_TrafficIntensity trafficIntensityDescriptor;

        [Zenject.Inject] private IContextService _contextService;

        [Zenject.Inject] private ITrafficService trafficService;

        [Zenject.Inject] private INetworkMessageService  networkMessageService;

        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);
        }

        /// <summary>
        /// The parameter is matched as an exact string. Example: "0.5" or "0.330" falls to the
        /// default and turns on the none toggle, while a missing key changes nothing.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            trafficIntensityDescriptor = (HDES_PI_TrafficIntensity)descriptor;
            trafficService.OnTrafficIntensityChanged += OnTrafficIntensityChanged;
            networkMessageService.onNetError += RestoreCurrentState;
            string trafficIntensity = string.Empty;
            if (_contextService.CurrentExerciseParameteres.TryGetValue("TRAFFIC_INTENSITY", out trafficIntensity))
            {
                switch (trafficIntensity)
                {
                    case "0.00":
                        (trafficIntensityDescriptor.noneTrafficButton as Toggle).isOn = true;
                        break;
                    case "0.33":
                        (trafficIntensityDescriptor.fewTrafficButton as Toggle).isOn = true;
                        break;
                    case "0.66":
                        (trafficIntensityDescriptor.mediumTrafficButton as Toggle).isOn = true;
                        break;
                    case "1.00":
                        (trafficIntensityDescriptor.manyTrafficButton as Toggle).isOn = true;
                        break;
                    default:
                        (trafficIntensityDescriptor.noneTrafficButton as Toggle).isOn = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Only the display is reset to none; nothing is sent to the traffic service.
        /// </summary>
        private void RestoreCurrentState(NetError obj)
        {
            if (obj.Equals(NetError.TRAFFIC))
            {
                OnTrafficIntensityChanged(float.Parse("0.00", CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Uses exact float equality against the four parsed levels. Example: 0.5 matches none of
        /// them and leaves the toggles unchanged. Invariant culture keeps "0.33" parsing the same
        /// whatever the locale's decimal separator.
        /// </summary>
        private void OnTrafficIntensityChanged(float trafficIntensity)
        {
            if (trafficIntensity.Equals(float.Parse("0.00", CultureInfo.InvariantCulture)))
            {
                (trafficIntensityDescriptor.noneTrafficButton as Toggle).isOn = true;
            }
            else if (trafficIntensity.Equals(float.Parse("0.33", CultureInfo.InvariantCulture)))
            {
                (trafficIntensityDescriptor.fewTrafficButton as Toggle).isOn = true;
            }
            else if (trafficIntensity.Equals(float.Parse("0.66", CultureInfo.InvariantCulture)))
            {
                (trafficIntensityDescriptor.mediumTrafficButton as Toggle).isOn = true;
            }
            else if (trafficIntensity.Equals(float.Parse("1.00", CultureInfo.InvariantCulture)))
            {
                (trafficIntensityDescriptor.manyTrafficButton as Toggle).isOn = true;
            }
        }

        private void OnEnable()
        {
            // Before InitializeComponent the descriptor is null, so nothing is attached.
            if (trafficIntensityDescriptor == null) return;
            OnDisable(); // drops handlers still attached (panel set up while inactive), so none is added twice
            trafficService.OnTrafficIntensityChanged += OnTrafficIntensityChanged;
            networkMessageService.onNetError += RestoreCurrentState;
        }

        private void OnDisable()
        {
            trafficService.OnTrafficIntensityChanged -= OnTrafficIntensityChanged;
            networkMessageService.onNetError -= RestoreCurrentState;
        }
    }
}
