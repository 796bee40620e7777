using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The forklift's fork: every physics step the inputs move it within its limits (lift, side
    /// and forward shift along the model's axes, tilt about its x axis) and its rigidbody follows
    /// the fork model. It waits for the vehicle service's completed spawn, which its subclasses
    /// subscribe to, before moving.
    /// </summary>
    public class Fork : ForkBase
    {
        protected virtual void FixedUpdate()
        {
            if (!_readyToUpdate)
            {
                return;
            }
            float factorY, factorX, factorZ, factorTilt;
            GatherInput(out factorY, out factorX, out factorZ, out factorTilt);
            CheckLimits(ref factorY, ref factorX, ref factorZ, ref factorTilt);
            _acumTranslation += new Vector3(factorX, factorY, factorZ);

            IsLifting = factorY != 0;
            IsSideShifting = factorX != 0;
            IsForwardShifting = factorZ != 0;
            IsTitling = factorTilt != 0;
            Lift = _acumTranslation.y;
            SideShift = _acumTranslation.x;
            ForwardShift = _acumTranslation.z;
            Tilt = _acumTilt;

            MovePhysicFork();
            foreach (var tinesLight in tinesLights)
            {
                tinesLight.enabled = TinesLights;
            }
        }

        protected virtual void MovePhysicFork()
        {
            deltaYZ = _acumTranslation;
            _forkRigidbody.MovePosition(_forkLiftModelTransform.TransformPoint(deltaYZ + _forkOffset));
            _forkRigidbody.MoveRotation(_forkLiftModelTransform.rotation * Quaternion.Euler(-_acumTilt, 0, 0));
        }

        /// <summary>
        /// A step that would cross a limit is dropped, not clamped; the tilt is applied here.
        /// </summary>
        protected override void CheckLimits(ref float factorY, ref float factorX, ref float factorZ, ref float factorTilt)
        {
            if (_acumTranslation.y + factorY > maxLiftLimit || _acumTranslation.y + factorY < minLiftLimit)
            {
                factorY = 0;
            }
            if (_acumTranslation.x + factorX > maxSlideShiftLimit || _acumTranslation.x + factorX < minSlideShiftLimit)
            {
                factorX = 0;
            }
            if (_acumTranslation.z + factorZ > maxForwardShiftLimit || _acumTranslation.z + factorZ < minForwardShiftLimit)
            {
                factorZ = 0;
            }
            if (_acumTilt + factorTilt > maxTiltLimit || _acumTilt + factorTilt < minTiltLimit)
            {
                factorTilt = 0;
            }
            _acumTilt += factorTilt;
        }
    }
}
