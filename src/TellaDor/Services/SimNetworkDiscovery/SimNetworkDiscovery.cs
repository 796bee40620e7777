/*
 * Receives discovery broadcasts and keeps those with at least five colon-separated fields. When a
 * whitelist is configured, the first field must also be on it. Each kept broadcast is added to the
 * network service as a simulator session.
 */
using System;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Log;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services.SimNetworkDiscovery
{
    [DisallowMultipleComponent]
    public class SimNetworkDiscovery : NetworkDiscovery
    {
        private IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly string logTag = typeof(SimNetworkDiscovery).ToString();
        private ILocalizationService _localization;
        private INetworkService _networkService;
        /// <summary>
        /// Whitelist of allowed first-field values; when null, every broadcast passes the address
        /// check.
        /// </summary>
        private string[] friendly_ips;

        [Inject]
        private void ResolveDependencies(INetworkService networkService, IConfiguration configuration, ILocalizationService localization)
        {
            _networkService = networkService;
            _localization = localization;
            try
            {
                // If reading the setting throws, the list stays null and the check is off.
                friendly_ips = configuration.GetStrDomain("Debug_NetworkWhiteList");
            }
            catch (Exception)
            {
            }
        }

        public override void OnReceivedBroadcast(string fromAddress, string data)
        {
            int params_length = @data.Length;
            IStudent student = new BaseStudent();
            // Example: "a:b:-:c:d" splits into five fields and passes, while "a:b:c" gives three
            // and is logged and dropped. Fields past the fifth are ignored.
            string[] subs = @data.Split(':');
            if (subs.Length < 5)
            {
                logger.Log(logTag, string.Format("OnReceivedBroadcast {0} - {1} has an unexpected format. I don't show it", fromAddress, data));
                return;
            }

            // The raw first field is compared, before its spaces are removed.
            if (friendly_ips != null && !friendly_ips.Contains(subs[0]))
            {
                logger.Log(logTag, string.Format("OnReceivedBroadcast {0} - {1} is not in while list. I don't show it", fromAddress, data));
                return;
            }

            logger.Log(logTag, string.Format("OnReceivedBroadcast {0} - {1}", fromAddress, data));
            // A name field with a hyphen becomes the localized guest label; otherwise its spaces
            // are removed.
            student.Name = subs[2].Contains("-") ? _localization.Get("menu_guest") : subs[2].Replace(" ", string.Empty);
            // Fields 0, 1, 3 and 4 are passed in order, with all spaces removed.
            _networkService.AddSimulationSession(new SimulatorNetSession(
                subs[0].Replace(" ", string.Empty),
                subs[1].Replace(" ", string.Empty),
                student,
                subs[3].Replace(" ", string.Empty),
                subs[4].Replace(" ", string.Empty) 
            ));
        }
    }
}
