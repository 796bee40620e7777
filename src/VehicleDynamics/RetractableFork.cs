/*
 * Fork that skips physics moves while the vehicle spawns and places the rigidbody from lift, side
 * and forward shift corrected for tilt. Injection subscribes to the service's start and completed
 * spawn events, and the completed handler clears the spawning flag after the base reset.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class RetractableFork : Fork
    {
        bool _spawning;

        [Zenject.Inject]
        void ResolveInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;

            _vehicleService.OnStartSpawn += HandleOnStartSpawn;
            _vehicleService.OnCompletedSpawn += HandleOnCompletedSpawn;
        }

        void HandleOnStartSpawn()
        {
            _spawning = true;
        }

        protected override void HandleOnCompletedSpawn()
        {
            base.HandleOnCompletedSpawn();
            _spawning = false;
        }

        protected override void MovePhysicFork()
        {
            if (_spawning)
            {
                return;
            }
            // Lift is stretched by 1/cos of the tilt and shifted forward by sin of it: at 10
            // degrees, lift 1 becomes about 1.015, and forward moves by about -0.176 plus the
            // forward shift.
            var z = _acumTranslation.y / Mathf.Cos(-_acumTilt * Mathf.Deg2Rad);
            deltaYZ = new Vector3(_acumTranslation.x, z, Mathf.Sin(-_acumTilt * Mathf.Deg2Rad) * z + _acumTranslation.z);

            _forkRigidbody.MovePosition(_forkLiftModelTransform.TransformPoint(deltaYZ + _forkOffset));
            _forkRigidbody.MoveRotation(_forkLiftModelTransform.rotation * Quaternion.Euler(-_acumTilt, 0, 0));
        }

        protected override void GatherInput(out float factorY, out float factorX, out float factorZ, out float factorTilt)
        {
            factorY = liftSpeed * _forkLiftInput * Time.deltaTime;
            factorX = slideShiftSpeed * _forkSlideShiftInput * Time.deltaTime;
            factorZ = forwardShiftSpeed * _forkForwardShiftInput * Time.deltaTime;
            factorTilt = tiltSpeed * _forkTiltInput * Time.deltaTime;
        }

        protected override void CheckLimits(ref float factorY, ref float factorX, ref float factorZ, ref float factorTilt)
        {
            // Upside down axes for model
            factorX = -factorX;

            // A step is dropped when it would pass the maximum or reach or pass the minimum, so
            // the fork never rests exactly at the minimum.
            if (_acumTranslation.y + factorY > maxLiftLimit || _acumTranslation.y + factorY <= minLiftLimit)
            {
                factorY = 0;
            }

            if (_acumTranslation.x + factorX > maxSlideShiftLimit || _acumTranslation.x + factorX <= minSlideShiftLimit)
            {
                factorX = 0;
            }

            if (_acumTranslation.z + factorZ > maxForwardShiftLimit || _acumTranslation.z + factorZ <= minForwardShiftLimit)
            {
                factorZ = 0;
            }

            // Tilt is applied here to this transform's local rotation; a step landing on
            // maxTiltLimit is refused, while one landing on minTiltLimit is allowed.
            if (_acumTilt + factorTilt < maxTiltLimit && _acumTilt + factorTilt >= minTiltLimit && factorTilt != 0)
            {
                _acumTilt += factorTilt;
                transform.localRotation = Quaternion.Euler(_acumTilt, 0, 0);
            }
        }
    }
}
