using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;

namespace Perception
{
    /// <summary>
    /// Forwards tunnel entry by the main camera's collider to its perception controller. A scene
    /// object: it joins the scene's flow and initialises with the scene's camera service.
    /// </summary>
    public class TunnelTrigger : MonoBehaviour, IInitializeInScene
    {
        [Zenject.Inject]
        private void Inject(IOrchestrator orchestrator, IAWSCameraService cameraService)
        {
            _cameraService = cameraService;
            SubscribeToFlow(orchestrator);
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
        }

        public void InitializeInScene()
        {
            InitializeInScene(_cameraService);
        }

        IAWSCameraService _cameraService;
        /// <summary>
        /// Static: the first trigger initialised fills it for all triggers; later calls are
        /// ignored.
        /// </summary>
        static Dictionary<Collider, BasePerceptionController> dict;
        IAWSPIPOCameraService _pipoCameraService;
        static int _instanceCount;

        private void Awake()
        {
            _instanceCount++;
        }

        public void InitializeInScene(IAWSCameraService cameraService)
        {
            if (dict == null)
            {
                _cameraService = cameraService;

                dict = new Dictionary<Collider, BasePerceptionController>();
                Collider col = _cameraService.MainCamera.GetComponent<LogicCamera>().CameraCollider;
                BasePerceptionController perceptionController = _cameraService.MainCamera.GetComponent<LogicCamera>().PerceptionController;
                dict.Add(col, perceptionController);
            }
        }

        public void OnDestroy()
        {
            // The last trigger's destruction clears the shared map; OnTriggerEnter throws on null until
            // a trigger is initialised again.
            _instanceCount--;
            if(_instanceCount <= 0 && dict != null)
            {
                dict.Clear();
                dict = null;
            }
        }

        private void OnTriggerEnter(Collider c)
        {
            foreach (KeyValuePair<Collider, BasePerceptionController> itrate in dict)
            {
                // Only the registered camera collider reacts; other colliders are ignored.
                if (itrate.Key == c)
                {
                    itrate.Value.OnTunnel();
                    break;
                }
            }
        }
    }
}
