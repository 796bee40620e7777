/*
 * Reapplies a camera setup, using per-pivot-type overrides, when the PI/PO camera service moves a
 * camera onto this object's Pivot. Resolve wires this only in replay or instructor mode: it stores
 * the services, fetches the vehicle's camera pivot child, either now or once the vehicle service
 * is ready, and subscribes to pivot changes. On a change aimed at this pivot, the matching
 * OverridePivotInPIType supplies the behaviour and the PI or PO setting passed to ApplyUsing.
 */
namespace TellaDor.Services.AWSCamera
{
    using System.Collections.Generic;
    using TellaDor.SimulatorModes;
    using VehicleDynamics;
    using TellaDor.Log;
    using Zenject;

    using UnityEngine;

    // Si el tipo del pivote tiene una forzado de comportamiento, ApplyUsing con ese pivote y con el comportamiento forzado 
    [RequireComponent(typeof(Pivot))]
    public class OverridePivotInPI : MonoBehaviour
    {
        private const string logTag = nameof(OverridePivotInPI);
		protected IExtendedLogger logger = LogManager.Instance.GetLogger();

		private IAWSPIPOCameraService _pipoCameraService;
        private IAWSCameraSystem _cameraSystem;
        private IVehicleService _vehicleService;

        private GameObject vehicleGO;

        [HideInInspector]
        public List<OverridePivotInPIType> Pivots = new List<OverridePivotInPIType>();
        
        private Pivot localPivot;
        private void Awake()
        {
            localPivot = GetComponent<Pivot>();
        }

        [Inject]
        private void Resolve([InjectOptional]IAWSPIPOCameraService pipoCameraService, IVehicleService vehicleService, IAWSCameraSystem cameraSystem, ISimulatorModes simMode)
        {
            // Outside replay and instructor mode nothing is stored or subscribed, so the handlers
            // never run and OnDestroy finds no service to detach from.
            if (!simMode.IsReplayMode() && !simMode.IsInstructorMode()) return;

            _pipoCameraService = pipoCameraService;
            _cameraSystem = cameraSystem;
            _vehicleService = vehicleService;
            // If the vehicle service is already ready, the pivot child is fetched now. Otherwise
            // the lookup waits for OnServiceReady, and the handler unsubscribes after its single
            // use.
            if (_vehicleService.IsServiceReady)
            {
                vehicleGO = _vehicleService.MainVehicle.GetComponentInVehicle<PICameraPivotDescritor>().transform.GetChild(0).gameObject;
            }
            else
            {
                _vehicleService.OnServiceReady += HandleOnServiceReady;
            }

            // The PI/PO service is optional for injection, so pivot-change handling exists only
            // when one is bound.
            if (_pipoCameraService != null)
            {
                _pipoCameraService.OnCameraPivotChanged += HandleOnCameraPivotChanged;
            }
        }

        private void HandleOnServiceReady(IService service)
        {
            _vehicleService.OnServiceReady -= HandleOnServiceReady;
            vehicleGO = _vehicleService.MainVehicle.GetComponentInVehicle<PICameraPivotDescritor>().transform.GetChild(0).gameObject;
        }

        private void HandleOnCameraPivotChanged(ILogicCamera logicCamera, Pivot pivot, PIVOT_TYPE type)
        {
            // Changes for other pivots are ignored: only a pivot whose Id string equals this
            // object's Pivot Id is handled, and a null pivot or a missing local Pivot ends here.
            if (pivot == null || localPivot == null || pivot.Id != localPivot.Id) return;

            OverridePivotInPIType behaviour = GetOverridePivotTypeInfo(type);

            // PI and PI_EXTERNAL cameras take OverridePICameraSetting, while PO and PO_EXTERNAL
            // take OverridePOCameraSetting. Both use the same OverrideCameraBehaviour, and with no
            // entry for the type nothing is applied.
            if (logicCamera.Setting.CameraType == LOGIC_CAMERAS.PI || logicCamera.Setting.CameraType == LOGIC_CAMERAS.PI_EXTERNAL)
            {
                if (behaviour != null)
                {
                    logger.Log(logTag, string.Format("Apply using [{0}] in pivot [{1}-{2}] in PI", behaviour.OverridePICameraSetting, pivot.Id, type));
					_cameraSystem.ApplyUsing(logicCamera, pivot, behaviour.OverrideCameraBehaviour, pivot.gameObject  ,behaviour.OverridePICameraSetting);
				}
            }
            if (logicCamera.Setting.CameraType == LOGIC_CAMERAS.PO || logicCamera.Setting.CameraType == LOGIC_CAMERAS.PO_EXTERNAL)
            {
                if (behaviour != null)
                {
                    logger.Log(logTag, string.Format("Apply using [{0}] in pivot [{1}-{2}] in PO", behaviour.OverridePOCameraSetting, pivot.Id, type));
					_cameraSystem.ApplyUsing(logicCamera, pivot, behaviour.OverrideCameraBehaviour, pivot.gameObject, behaviour.OverridePOCameraSetting);
				}
            }
        }

        private OverridePivotInPIType GetOverridePivotTypeInfo(PIVOT_TYPE ptype)
        {
            for (int i = 0; i < Pivots.Count; i++)
            {
                if (Pivots[i].pivotType == ptype)
                {
                    return Pivots[i];
                }
            }
            return null;
        }

        private void OnDestroy()
        {
            if (_pipoCameraService != null)
            {
                _pipoCameraService.OnCameraPivotChanged -= HandleOnCameraPivotChanged;
            }
        }

    }
}
