/*
 * Detects wheels resting on ground outside the scenery's allowed materials. Unlike the others,
 * this filter polls IsOffroad itself each time Update calls it. IsOffroad walks the wheel states
 * and checks each ground physic material against the allowed list captured at Init. The public
 * isOffroad field mirrors the filter's RawSignal every frame.
 */
using UnityEngine;
using Zenject;
using VehiclePhysics;
using VehicleDynamics;

namespace TellaDor.Services.Infraction
{
    public class OffroadInfraction : InfractionMonobehaviour
    {
        private ISceneryService sceneryService;
        private IVehicleService vehicleService;
        private IVehicle query;
        public bool isOffroad;

        [Inject]
        void Inject(IVehicleService vehicleService, ISceneryService sceneryService)
        {
            this.sceneryService = sceneryService;
            this.vehicleService = vehicleService;
        }

        FilteredSignalEdge flankedIsOffRoad;
        private PhysicMaterial[] allowedSceneMaterials;

        public override void Init()
        {
            // The delegate form of the constructor lets the filter call IsOffroad itself, which is
            // why Update passes no argument.
            flankedIsOffRoad =new FilteredSignalEdge(IsOffroad, 0.1f,0.1f);
            flankedIsOffRoad.OnHigh += OnOffroadDetected;
            query = vehicleService.MainVehicle.Dynamics;
            // The allowed list is read once, so later changes to the scenery data are not seen; an
            // empty list makes every grounded wheel with a material count as off-road.
            allowedSceneMaterials = sceneryService.SceneryData.allowedGrounds;
            _initialized = true;
        }

        private void OnOffroadDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized)
                return;
            flankedIsOffRoad.Update();
            // Copied every frame after the filter updates, so it matches what IsInfringing
            // reports.
            isOffroad = flankedIsOffRoad.RawSignal;
        }

        private bool IsOffroad()
        {
            foreach (var wheel in query.Wheels.WheelStates())
            {
                // Airborne wheels and wheels with no ground material are skipped. A single
                // grounded wheel on a disallowed material makes the whole result true.
                if (wheel.grounded && wheel.groundMaterial != null && !IsAllowedMaterial(wheel.groundMaterial.physicMaterial))
                    return true;
            }
            return false;
        }

        private bool IsAllowedMaterial(PhysicMaterial roadMaterial)
        {
            foreach(PhysicMaterial ground in allowedSceneMaterials)
            {
                // Unity's == on objects compares instances, so a different PhysicMaterial with
                // identical settings does not match.
                if(ground == roadMaterial)
                    return true;
            }
            return false;
        }

        public override bool IsInfringing()
        {
            return ObjectUtil.IsNotNull(flankedIsOffRoad) && flankedIsOffRoad.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
                flankedIsOffRoad.OnHigh -= this.OnOffroadDetected;
            base.Dispose();
        }
    }

}
