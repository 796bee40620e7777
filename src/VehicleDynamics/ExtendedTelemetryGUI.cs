using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// A telemetry panel of one vehicle; shown or hidden by activating its object, so hidden panels
    /// stay among the controller's children.
    /// </summary>
    public class ExtendedTelemetryGUI : MonoBehaviour
    {
        public void ShowData(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
