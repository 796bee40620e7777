/*
 * Reads the main vehicle through an optionally injected vehicle service every time the window is
 * drawn, and prints one line per value it can get. Speed is shown for any vehicle with dynamics;
 * revolutions and gear are shown only when the vehicle has those interior components.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Shows the dynamics of the user's vehicle: speed, engine revolutions and gear.
    /// </summary>
    public class SelrozoDynamicsWindow : BaseWindow
    {
        /// <summary>
        /// With no binding for this service, the field stays null and the window prints its
        /// placeholder line.
        /// </summary>
        [InjectOptional]
        private IVehicleService vehicleService;

        private Vector2 size = new Vector2(200, 100);

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            // Any link in this chain may be null, and one placeholder line covers all three cases.
            if (vehicleService == null || vehicleService.MainVehicle == null || vehicleService.MainVehicle.Dynamics == null)
            {
                GUILayout.Label("No vehicle");
                return;
            }

            IVehicle dynamics = vehicleService.MainVehicle.Dynamics;
            // The {0:0.0} format rounds to one decimal, so 42.36 shows as 42.4 km/h.
            PrintLine(string.Format("Speed: {0:0.0} km/h", dynamics.VehicleRigidbody.SpeedInKilometersPerHour()));

            IEngine engine;
            // A vehicle without an engine component leaves out the Rpm line instead of printing
            // zero; the gearbox check below works the same way.
            if (dynamics.TryGetInteriorComponent(out engine))
            {
                PrintLine(string.Format("Rpm: {0:0}", engine.Rpm()));
            }

            IGearbox gearbox;
            if (dynamics.TryGetInteriorComponent(out gearbox))
            {
                PrintLine(string.Format("Gear: {0}", gearbox.Gear()));
            }
        }

        private void PrintLine(string text)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(text);
            GUILayout.EndHorizontal();
        }
    }
}
