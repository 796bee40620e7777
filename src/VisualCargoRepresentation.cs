/*
 * Drives the main vehicle's sand animator from a cargo container's fill ratio. Injection
 * subscribes to vehicle readiness. Once the vehicle is ready, the animator and container are
 * fetched and _initialized is set, and from then on Update scrubs the captured animation state to
 * the current ratio every frame.
 */
using UnityEngine;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

public class VisualCargoRepresentation : MonoBehaviour {
    public bool invertAnimation;

    private IVehicleService _vehicleService;
    private global::TellaDor.Services.IMiningOperationsService _miningOperationsService;
    private Animator _mVisualCargo;
    private CCargoContainer _mCargoContainer;
    private int m_animationHash;
    private bool _initialized;

    public float fakeCargo;

	// Use this for initialization
    /// <summary>
    /// Initialize some service parameters
    /// </summary>
    [Inject]
    void Initialize(IVehicleService vehicleService, [InjectOptional] global::TellaDor.Services.IMiningOperationsService miningOperationsService) {
        _vehicleService = vehicleService;
        _miningOperationsService = miningOperationsService;
        // Until this callback runs, Update returns early, because the animator and container are
        // still unset.
        _vehicleService.SubscribeVehicleReady(OnVehicleServiceReady);
    }



    //Called when the vehicle is ready; it sets up the cargo animator and container.
	void OnVehicleServiceReady() {
        SandCargoDescriptor sandCargoDescriptor = _vehicleService.MainVehicle.GetComponentInVehicle<SandCargoDescriptor>();
        _mVisualCargo = sandCargoDescriptor.SandAnimator;
		_mCargoContainer = GetComponent<CCargoContainer>();
        // Captures the state playing on layer 0 at readiness, so later Play calls scrub that same
        // state instead of switching to another.
        m_animationHash = _mVisualCargo.GetCurrentAnimatorStateInfo(0).shortNameHash;
        _mVisualCargo.enabled = true;
        _initialized = true;
        // Re-enables this component in case it was disabled while waiting for the vehicle.
        enabled = true;
    }

    void Update () {
        if (!_initialized) return;

        if (invertAnimation) {
            // The ratio is used as normalized time, so a fill ratio of 0.25 shows time 0.75 when
            // inverted and 0.25 otherwise.
            _mVisualCargo.Play(m_animationHash, 0, 1 - _mCargoContainer.GetCargoRatio);
        } else {
            _mVisualCargo.Play(m_animationHash, 0, _mCargoContainer.GetCargoRatio);
        }
    }
	
}
