using UnityEngine;
using VehicleDynamics;

/// <summary>
/// A movable object of the scenery (tagged as a dynamic scene element): it goes back to where it
/// stood, at rest, whenever the user vehicle is spawned again.
/// </summary>
public class DynamicSceneItem : MonoBehaviour
{
    private IVehicleService _vehicleService;
    private Vector3 _initialPosition;
    private Quaternion _initialRotation;

    public void Init(IVehicleService vehicleService)
    {
        _vehicleService = vehicleService;
        _initialPosition = transform.position;
        _initialRotation = transform.rotation;
        _vehicleService.OnStartSpawn += OnStartSpawn;
    }

    private void OnStartSpawn()
    {
        transform.position = _initialPosition;
        transform.rotation = _initialRotation;
        var body = GetComponent<Rigidbody>();
        if (body != null)
        {
            body.velocity = Vector3.zero;
        }
    }

    private void OnDestroy()
    {
        if (_vehicleService != null)
        {
            _vehicleService.OnStartSpawn -= OnStartSpawn;
        }
    }
}
