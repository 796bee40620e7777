/*
 * Runs the main vehicle's wiper animation from three wiper buttons. Initialize subscribes to
 * presses and releases and fills a table from status to speed, then sets up once the vehicle
 * service is ready. Each input change reads the button state again, picks a status from 0 to 3 and
 * starts or stops the Animator at that speed, raising the play or stop event.
 */
using System;
using System.Collections.Generic;
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using VehicleDynamics;

public class VehicleWiperManager : MonoBehaviour, IVehicleWiperManager, IInitializable, IDisposable
{
    private int wiperStatus;

    public event Action<Animator> OnPlayWiper;
    public event Action OnStopWiper;
    protected static IExtendedLogger logger = LogManager.Instance.GetLogger();

    private const string AnimationBoolName = "Animate";

    [Inject] private IInputService inputService;
    [Inject] private IVehicleService vehicleService;

    private Animator animator;
    private bool initialized = false;
    private readonly string logTag = "VehicleWiperManager";
    public float slowVelocity = .5f;
    public float midVelocity = 1;
    public float fastVelocity = 1.5f;

    /// <summary>
    /// Status 0 maps to 0, which stops the animation; 1 to 3 map to the slow, mid and fast fields
    /// as read when the table is filled.
    /// </summary>
    Dictionary<int, float> wiperStatusToVelocity = new Dictionary<int, float>();
        
    /// <summary>
    /// OnReady runs now if the service is already ready, otherwise it waits for the ready event;
    /// its guard keeps it from setting up twice.
    /// </summary>
    public void Initialize() {
        initialized = false;
        SubscribeToInput();
        InitDictionary();
        if (vehicleService.IsServiceReady) {
            OnReady(null);
        }
        else {
            vehicleService.OnServiceReady += OnReady;
        }
    }

    void SubscribeToInput() {
        inputService.SubscribeButtonReleased(OnWiperInputChanged, RewiredActions.Vehicle_WiperSlow);
        inputService.SubscribeButtonReleased(OnWiperInputChanged, RewiredActions.Vehicle_WiperMid);
        inputService.SubscribeButtonReleased(OnWiperInputChanged, RewiredActions.Vehicle_WiperFast);
        inputService.SubscribeButtonPressed(OnWiperInputChanged, RewiredActions.Vehicle_WiperSlow);
        inputService.SubscribeButtonPressed(OnWiperInputChanged, RewiredActions.Vehicle_WiperMid);
        inputService.SubscribeButtonPressed(OnWiperInputChanged, RewiredActions.Vehicle_WiperFast);
    }

    
    void OnReady(IService service) {
        if (initialized || !vehicleService.IsServiceReady)  {
            return;  
        }
        
        var wiperDescription = vehicleService.MainVehicle.GetComponentInVehicle<WiperDescriptor>();
        // A vehicle with no wiper descriptor drops the input subscriptions and is marked done, so
        // buttons never reach the wipers.
        if (wiperDescription == null) {
            UnSubscribeInput();
            initialized = true;
            return;
        }
        
        //Instantiate prefabs
        var wipers = wiperDescription.wipers;
        foreach (var w in wipers) {
            if (ObjectUtil.IsNull(w.wiperDummy)) {
                logger.LogWarning(logTag, "Falta el wiperDummy!!!!! correspondiente a " + w.wiper.name);
                continue;
            }
            
            // The dummy is placed at the descriptor's origin and then reparented to the wiper.
            // SetParent keeps world pose, so it stays there in world space.
            var dummy = Instantiate(w.wiperDummy, wiperDescription.transform);
            dummy.transform.localPosition = Vector3.zero;
            dummy.transform.localRotation = Quaternion.identity;
            dummy.transform.SetParent(w.wiper.transform);
        }
        
        animator = vehicleService.MainVehicle.GetComponentInVehicle<Animator>();
        
        if (animator) {
            animator.SetBool(AnimationBoolName, false);
        }
        else {
            logger.LogWarning(logTag, "Animator is null in " + vehicleService.MainVehicle.Id);
        }
        
        // Applies any buttons already held before setup, so the wipers start in the right state.
        CheckInputAndChangeWiperStatus();
        initialized = true;
    }

    /// <summary>
    /// Add throws on a key already present, so the table must be empty when this runs.
    /// </summary>
    void InitDictionary() {
        wiperStatusToVelocity.Add(0, 0);
        wiperStatusToVelocity.Add(1, slowVelocity);
        wiperStatusToVelocity.Add(2, midVelocity);
        wiperStatusToVelocity.Add(3, fastVelocity);
    }

    /// <summary>
    /// Presses and releases both recompute from the full button state, rather than from the button
    /// that changed.
    /// </summary>
    private void OnWiperInputChanged(InputEventData inputEventData) {
       CheckInputAndChangeWiperStatus(); 
    }

    void CheckInputAndChangeWiperStatus() {
        wiperStatus = GetWiperStatusByInput();
        float velocity = wiperStatusToVelocity[wiperStatus];
        AnimateWiperWithVelocity(velocity);
    }
    int GetWiperStatusByInput() {
        // Fast wins over mid, and mid over slow: with slow and fast held the status is 3, and
        // releasing fast drops it to 1.
        if (inputService.GetButton(RewiredActions.Vehicle_WiperFast)) {
            return 3;
        }
        if (inputService.GetButton(RewiredActions.Vehicle_WiperMid)) {
            return 2;
        }
        if (inputService.GetButton(RewiredActions.Vehicle_WiperSlow)) {
            return 1;
        }
        return 0;
    }

    void AnimateWiperWithVelocity(float velocity) {
        // A speed field set to 0 or below stops the wipers for its status.
        if (velocity > 0) {
            PlayAnimation(velocity);
        }
        else {
            StopAnimation();
        }
    }

    public int GetWiperStatus() {
        return wiperStatus;
    }

    /// <summary>
    /// Drops the ready and input subscriptions and empties the speed table.
    /// </summary>
    public void Dispose() {
        vehicleService.OnServiceReady -= OnReady;
        UnSubscribeInput();
        wiperStatusToVelocity.Clear();
        wiperStatusToVelocity = null;
    }

    private void UnSubscribeInput() {
        inputService.UnsubscribeButtonReleased(OnWiperInputChanged, RewiredActions.Vehicle_WiperSlow);
        inputService.UnsubscribeButtonReleased(OnWiperInputChanged, RewiredActions.Vehicle_WiperMid);
        inputService.UnsubscribeButtonReleased(OnWiperInputChanged, RewiredActions.Vehicle_WiperFast);
        inputService.UnsubscribeButtonPressed(OnWiperInputChanged, RewiredActions.Vehicle_WiperSlow);
        inputService.UnsubscribeButtonPressed(OnWiperInputChanged, RewiredActions.Vehicle_WiperMid);
        inputService.UnsubscribeButtonPressed(OnWiperInputChanged, RewiredActions.Vehicle_WiperFast);
    }

    public Animator GetMainAnimator() {
        return animator;
    }

    void PlayAnimation(float velocity) {
        if (!animator) {
            return;
        }
        animator.SetBool(AnimationBoolName, true);
        // Animator.speed scales playback, so 1.5 runs the wipe one and a half times as fast.
        animator.speed = velocity;
        if (animator && ObjectUtil.IsNotNull(OnPlayWiper)) {
            OnPlayWiper(animator);
        }
    }

    void StopAnimation() {
        if (animator) {
            animator.SetBool(AnimationBoolName, false);
        }
        // The stop event fires even when no Animator was found.
        if (ObjectUtil.IsNotNull(OnStopWiper)) {
            OnStopWiper();
        }
    }
}
