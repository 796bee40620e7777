/*
 * Gives two controls over the optionally injected VR service. A button reloads the calibration,
 * and a toggle forwards each change of its state to the service's base-station debug switch.
 */
using TellaDor.Services.VR;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Reloads the VR calibration of the cab and shows or hides the base stations.
    /// </summary>
    public class VRCalibrationWindow : BaseWindow
    {
        [InjectOptional]
        private IGlobalVRService vrService;

        private Vector2 size = new Vector2(200, 80);
        /// <summary>
        /// The toggle state last sent to the service. It starts as false, so the toggle first
        /// appears unchecked and nothing is sent until it is clicked.
        /// </summary>
        private bool debugBaseStations = false;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            // With no service bound, the window shows a label instead of the controls.
            if (vrService == null)
            {
                GUILayout.Label("No VR service");
                return;
            }

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Load Calibration"))
            {
                vrService.LoadCalibration();
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            bool debug = GUILayout.Toggle(debugBaseStations, "Base Stations");
            GUILayout.EndHorizontal();
            // The service is called only when the toggle changes, not on every draw, and the field
            // then records what was sent.
            if (debug != debugBaseStations)
            {
                debugBaseStations = debug;
                vrService.DebugBaseStations(debugBaseStations);
            }
        }
    }
}
