/*
 * MonoBehaviour base that hosts a set of BaseInputModule objects and drives them for the vehicle.
 * Zenject's Init collects every enabled module field by reflection and injects it. SetUserVehicle
 * later disables the vehicle's own VPStandardInput components and initialises each module with the
 * vehicle. The component keeps itself disabled until a vehicle controller is known, so Update and
 * FixedUpdate only forward to modules after SetUserVehicle; OnDestroy disposes the modules.
 */
using System.Linq;
using UnityEngine;
using VehiclePhysics;
using Zenject;
using TellaDor.Vehicles;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
    public abstract class BaseInput : MonoBehaviour, IUserVehicleReliant
    {
        VehicleBase vehicleController;
        protected Vehicle vehicle;
        protected IInputService inputService;
        protected BaseInputModule[] inputModules;
        int inputModuleCount;



		[Inject]
        public virtual void Init(DiContainer container, IInputService input)
        {
            inputService = input;
            inputModules = ReflectionUtils.GetAllFields<BaseInputModule>(this).Where(inputModule=> inputModule.enabled).ToArray();
            inputModuleCount = inputModules.Length;
            for(int i = 0; i < inputModuleCount; i++)
            {
                container.Inject(inputModules[i]);
            }
            DetermineEnabled();
        }

        public void SetUserVehicle(IUserVehicle userVehicle)
        {
            vehicle = (Vehicle)userVehicle.Dynamics;
            vehicleController = vehicle.VehicleBase;
            // The true argument includes inactive children, so standard inputs on inactive objects
            // are switched off too.
            vehicleController.GetComponentsInChildren<VPStandardInput>(true).ToList().ForEach(input => input.enabled = false);

            DetermineEnabled();
            for (int i = 0; i < inputModuleCount; i++)
            {
                inputModules[i].Init(vehicle, inputService);
            }
        }

        private void DetermineEnabled()
        {
            enabled = ObjectUtil.IsNotNull(vehicleController);
        }

        protected virtual void Update()
        {
            for (int i = 0; i < inputModuleCount; i++)
            {
                inputModules[i].Update();
            }
        }

        protected virtual void FixedUpdate()
        {
            for (int i = 0; i < inputModuleCount; i++)
            {
                inputModules[i].FixedUpdate();
            }
        }

        void OnDestroy()
        {
            for (int i = 0; i < inputModuleCount; i++)
            {
                inputModules[i].Dispose();
            }
        }
    }
}
