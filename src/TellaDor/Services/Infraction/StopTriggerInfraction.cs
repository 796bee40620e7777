/*
 * Checks that the vehicle stops inside a stop trigger. It is event-driven rather than filtered.
 * Entering a trigger from the right angle sets isInTrigger and starts a coroutine that sets
 * hasStop after one continuous second below 1 m/s. Leaving the trigger without hasStop fires the
 * infraction, and both flags then reset. Respawn clears hasStop.
 */
using UnityEngine;
using System.Collections;
using Zenject;
using VehicleDynamics;
using Perception;

namespace TellaDor.Services.Infraction
{
    public class StopTriggerInfraction : InfractionMonobehaviour
    {
        private IVehicleService vehicleService;
        private IVehiclePerceptionController _vehiclePerception;
        private IVehicleRigidbody vehicleRB;
        private bool isInTrigger = false;
        private bool hasStop = false;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // The rigidbody is taken at injection, so the main vehicle must already exist when
            // injection happens.
            vehicleRB = vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
        }

        public override void Init()
        {
            _vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            // Only entries from the right angle arm the check; other entries leave isInTrigger
            // false, so their exit fires nothing.
            _vehiclePerception.OnStopTriggerEnterFromRightAngle += OnStopTriggerEnter;
            _vehiclePerception.OnStopTriggerExit += OnStopTriggerExit;
            vehicleService.OnCompletedSpawn += OnRespawn;
            
           _initialized = true;
        }

        private void OnStopTriggerEnter()
        {
            isInTrigger = true;
            // Started by name; each new entry starts another instance of the coroutine.
            StartCoroutine("StopTime");
        }

        IEnumerator StopTime()
        {
            float time = 0;
            while (isInTrigger)
            {
                // Time accumulates only while slower than 1 m/s. Going faster resets it, so 0.6 s
                // slow, a burst, then 0.6 s slow never reaches one second.
                if(vehicleRB.SpeedInMeterPerSecond() < 1f && !hasStop)
                {
                    time += Time.deltaTime;
                    if (time >= 1f)
                    {
                        hasStop = true;
                        break;
                    }
                }
                else
                {
                    time = 0;
                }
                // Waits one frame per loop, so Time.deltaTime adds up real frame time.
                yield return null;
            }
        }

        private void OnStopTriggerExit()
        {
            // Fires only if the vehicle entered at the right angle and never held a full second's
            // stop.
            if (isInTrigger && !hasStop)
                FireInfractionEvent();
            isInTrigger = false;
            hasStop = false;
        }

        private void OnRespawn()
        {
            hasStop = false;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                _vehiclePerception.OnStopTriggerEnterFromRightAngle -= OnStopTriggerEnter;
                _vehiclePerception.OnStopTriggerExit -= OnStopTriggerExit;
                vehicleService.OnCompletedSpawn -= OnRespawn;
            }
            base.Dispose();
        }

        /// <summary>
        /// There is no continuous state to report, so this always returns false; infractions come
        /// only from the exit event.
        /// </summary>
        public override bool IsInfringing()
        {
            return false;
        }
    }

}
