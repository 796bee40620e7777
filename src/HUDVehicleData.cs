/*
 * Holds per-vehicle HUD settings as a Unity asset: a multiplier, two flags for keeping the
 * gasoline and heat angles in bounds, a steering wheel number, and references to dashboard, panel
 * and VR GameObjects. Each property is get-only and returns its private serialized field, so
 * values change only by editing the asset.
 */
using UnityEngine;

public class HUDVehicleData : ScriptableObject {

    [SerializeField] private int _multiplier;

    [SerializeField] private bool _keepGasolineAngleInBounds;
    [SerializeField] private bool _keepHeatAngleInBounds;

    [SerializeField] private GameObject _vehicleDashboard;
    [SerializeField] private GameObject _instructorEventsPanel;
    [SerializeField] private GameObject _telemetryPanel;

    [SerializeField] private int _steeringWheel;

    /// <summary>
    /// The VR pivot and VR dashboard are references separate from the non-VR dashboard above, and
    /// either may be left unassigned in the asset.
    /// </summary>
    [SerializeField] private GameObject _pivotDashboardVR;
    [SerializeField] private GameObject _vehicleDashboardVR;

    [SerializeField] private GameObject _additionalIGPanel;
    #region GETTERS_AND_SETTERS
    #endregion
    public int multiplier{ get { return _multiplier; } }
    public bool keepGasolineAngleInBounds{ get { return _keepGasolineAngleInBounds; } }
    public bool keepHeatAngleInBounds{ get { return _keepHeatAngleInBounds; } }
    public GameObject vehicleDashboard{ get { return _vehicleDashboard; } }
    public GameObject instructorEventsPanel{ get { return _instructorEventsPanel; } }
    public GameObject telemetryPanel{ get { return _telemetryPanel; } }
    public int steeringWheel{ get { return _steeringWheel; } }
    public GameObject pivotDashboardVR{ get { return _pivotDashboardVR; } }
    public GameObject vehicleDashboardVR{ get { return _vehicleDashboardVR; } }
    public GameObject AdditionalIGPanel{ get { return _additionalIGPanel; } }

}
