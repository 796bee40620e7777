/*
 * Moves the front and rear suspension bones to follow the main vehicle's wheel compression.
 * Injection disables the component and subscribes to the vehicle-ready event, and Awake stores
 * each bone's rest height. OnVehicle resolves the wheel services and indices and re-enables the
 * component, so Update runs only once those exist.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

[DisallowMultipleComponent]
public class SuspensionDescriptor : BaseVehicleDescriptor
{
    public Transform FrontBoneTransform;
    public Transform RearBoneTransform;
    [Range(0, 1)] public float       frontCompression;
    [Range(0, 1)] public float       rearCompression;
    [Range(0, 20)] public float maxCompressionAngle = 10;

    [Range(-1, 1)] 
    public float ratioF;
    [Range(-1, 1)] 
    public float ratioR;
    
    private IVehicleService _vehicleService;
    private IVehicleInput   _vehicleInput;
    private IWheels         _wheels;

    private int   _frontWheelIndex;
    private int   _rearWheelIndex;
    private float _frontY;
    private float _rearY;

    public float debugRearCompression;
    public float debugFrontCompression;

    [Inject]
    private void Resolve(IVehicleService vehicleService)
    {
        // Kept off until OnVehicle, because Update reads _wheels and the wheel indices that are
        // set only there.
        enabled = false;
        _vehicleService = vehicleService;
        _vehicleService.SubscribeVehicleReady(OnVehicle);
    }

    private void Awake()
    {
        _frontY = FrontBoneTransform.localPosition.y;
        _rearY = RearBoneTransform.localPosition.y;
    }

    private void OnVehicle()
    {
        _vehicleInput = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
        _wheels = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IWheels>();

        _frontWheelIndex = _wheels.GetWheelIndex(0);
        _rearWheelIndex = _wheels.GetWheelIndex(1);

        enabled = true;
    }

    private void Update()
    {
        var frontWheel = _wheels.WheelStates()[_frontWheelIndex];
        var rearWheel = _wheels.WheelStates()[_rearWheelIndex];

        debugFrontCompression = frontWheel.suspensionCompression;
        debugRearCompression = rearWheel.suspensionCompression;

        // The ratio scales the offset and can flip it: compression 0.5 with ratioF -0.2 puts the
        // front target 0.1 below rest.
        float y = frontWheel.suspensionCompression  *ratioF;
        float z = rearWheel.suspensionCompression  *ratioR;

        // Shared Lerp/Slerp factor: at 60 fps it is 0.5, closing half the gap each frame. At 30
        // fps or lower it reaches 1 and is clamped, so the bones jump straight to the target.
        var deltaTime = 30 * Time.deltaTime;
        
        var fronPosition = FrontBoneTransform.localPosition;
        FrontBoneTransform.localPosition = new Vector3(fronPosition.x, Mathf.Lerp(FrontBoneTransform.localPosition.y, _frontY + y, deltaTime), fronPosition.z);
        var rearPosition = RearBoneTransform.localPosition;
        RearBoneTransform.localPosition = new Vector3(rearPosition.x, Mathf.Lerp(RearBoneTransform.localPosition.y, _rearY + z, deltaTime), rearPosition.z);

        // The tilt uses the inspector rearCompression, not the live wheel value:
        // maxCompressionAngle 10 with rearCompression 0.5 eases the bone toward 5 degrees about
        // local X.
        var rearCompressionAngle = maxCompressionAngle * rearCompression;
        RearBoneTransform.localRotation = Quaternion.Slerp(RearBoneTransform.localRotation, Quaternion.Euler(rearCompressionAngle, 0,0), deltaTime);

    }

    public override bool ValidateDescriptor()
    {
        return base.ValidateDescriptor();
    }

    private void OnValidate()
    {
        if (!ValidateDescriptor()) Debug.LogError($"Wheels Descriptor error in: {gameObject.name} .Please check.", gameObject);
    }
}
