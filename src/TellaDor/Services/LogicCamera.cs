/*
 * Builds and runs a rig of cameras across several screens. Zenject calls Init, which makes the
 * effect render textures, clones one camera template per layer entry and per screen under the
 * "Cameras" child, then aims the cameras and assigns them to displays. Each layer gets a
 * "Layer_<Id>" child of CamerasRoot, followed depth-first by its composite layers, and
 * cameraDictionary groups the resulting Unity cameras by layer type. ConfigureCameras places
 * cameras either from vehicle camera data or by splitting the total field of view across the
 * screens. Behaviour changes go through PlayMaker FSM variables and events, and ChangeRenderMode
 * reuses the existing cameras under a new setting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HutongGames.PlayMaker;
using TellaDor.Log;
using TellaDor.Services.AWSCamera;
using UnityEngine;
using UnityEngine.PostProcessing;
using VehicleDynamics;
using Zenject;
using Perception;
namespace TellaDor.Services
{
    public class LogicCamera : MonoBehaviour, ILogicCamera {
        static IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
        private static string logTag = "LogicCamera";

        /// <summary>
        /// Maps each layer type to the Unity cameras created for it. InstanceCameras adds all four
        /// keys, so the camera array properties below work only after it has run.
        /// </summary>
        private Dictionary<LOGIC_CAMERA_LAYER_TYPE, List<Camera>> cameraDictionary = new Dictionary<LOGIC_CAMERA_LAYER_TYPE, List<Camera>>(4);

        /// <summary>
        /// Vehicle camera presets that the E key cycles through in Update.
        /// </summary>
        public CameraVehicleData[] configs;

        #region Constants

        private const string ENABLE_BEHAVIOURS = "EnableBehaviours";

        #endregion

        #region Private members

        // Injected properties
        private GameObject _environmentCameraTemplate;
        private GameObject _vehicleCameraTemplate;
        private GameObject _effectsCameraTemplate;
        private GameObject _globalCameraTemplate;

        private IGlobalCameraService globalCameraService;
        private IVehicleService vehicleService;

        private CameraPerceptionController cameraPerceptionController;
        private Collider cameraCollider;

        /// <summary>
        /// Position in configs; it starts at 0, so with several presets the first press applies
        /// configs[1].
        /// </summary>
        int index;

        private void Update(){
            // Each press advances index and wraps past the end: with three presets, presses apply
            // 1, 2, 0, 1 and so on, always with the current _setting.
            if(Input.GetKeyDown(KeyCode.E)){
                index++;
                if(index >= configs.Length){
                    index = 0;
                }
                // Goes straight to the vehicle-data overload and skips the vehicle service
                // readiness check.
                ConfigureCameras(_setting, configs[index]);
            }
        }

        #endregion


        #region Properties
        public CameraPerceptionController PerceptionController{
            get{
                return cameraPerceptionController;
            }
        }

        public Collider CameraCollider{
            get{
                return cameraCollider;
            }
        }


        List<GameObject> _instancedCameras;

        /// <summary>
        /// Created on first read, so CreateLayer can add to it without prior setup.
        /// DestroyLogicCamera sets it back to null, and the next read creates a fresh list.
        /// </summary>
        private List<GameObject> InstancedCameras {
            get
            {
                if (_instancedCameras == null)
                {
                    _instancedCameras = new List<GameObject>();
                }

                return _instancedCameras;
            }
            set { _instancedCameras = value; }
        }

        public GameObject CameraGameObject
        {
            get { return this.gameObject; }
        }

        Shader _rainShader;
        LogicCameraSetting _setting;
        public LogicCameraSetting Setting
        {
            get { return _setting; }
        }

        /// <summary>
        /// ToArray builds a new array on every call, so callers cannot change the stored lists.
        /// Before InstanceCameras adds the key, the dictionary indexer throws KeyNotFoundException.
        /// </summary>
        public Camera[] EnvironmentCameras
        {
            get { return cameraDictionary[LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT].ToArray(); }
        }

        public Camera[] EffectsCameras
        {
            get { return cameraDictionary[LOGIC_CAMERA_LAYER_TYPE.LAYER_EFFECTS].ToArray(); }
        }

        public Camera[] GlobalCameras
        {
            get { return cameraDictionary[LOGIC_CAMERA_LAYER_TYPE.LAYER_GLOBAL].ToArray(); }
        }

        public ICameraBehaviourData CurrentBehaviour { get; private set; }

        /// <summary>
        /// Reads and writes the FSM's "EnableInputs" bool directly, so _FSM must already be set by
        /// Awake.
        /// </summary>
        public bool EnableFreeCameraInputEvents
        {
            get { return _FSM.FsmVariables.GetFsmBool("EnableInputs").Value; }
            set { _FSM.FsmVariables.GetFsmBool("EnableInputs").Value = value; }
        }

        public bool EnableBehaviourUpdates
        {
            get { return _FSM.FsmVariables.GetFsmBool(ENABLE_BEHAVIOURS).Value; }
            set { _FSM.FsmVariables.GetFsmBool(ENABLE_BEHAVIOURS).Value = value; }
        }

        #region PlayMaker variables
        private PlayMakerFSM _FSM;
        private FsmGameObject _targetVar;
        private FsmGameObject _pivotVar;
        private FsmObject _behaviourDataVar;
        #endregion
        #endregion

        #region Unity methods

        /// <summary>
        /// Caches the FSM and the variables that ChangeBehaviour writes. _camerasRoot is cached
        /// here too, but CamerasRoot also resolves it lazily for code that runs earlier.
        /// </summary>
        void Awake()
        {
            // Get references to components
            _FSM = GetComponent<PlayMakerFSM>();

            // Get references to PlayMaker variables
            _targetVar = _FSM.FsmVariables.GetFsmGameObject("BehaviourTarget");
            _pivotVar = _FSM.FsmVariables.GetFsmGameObject("BehaviourPivot");
            _behaviourDataVar = _FSM.FsmVariables.GetFsmObject("BehaviourData");

            // Get reference to the cameras root
            _camerasRoot = TransformUtils.FindChildByName(this.transform, "Cameras");
            _canvasRoot = TransformUtils.FindChildByName(this.transform, "Canvas").gameObject;

            cameraPerceptionController = GetComponent<CameraPerceptionController>();
            cameraCollider = GetComponent<Collider>();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Zenject entry point that builds the whole rig. Render textures come first because
        /// CreateLayer reads cachedRenderTextures when it wires composite layers; with
        /// EffectsLayerIndex of -1 the list stays empty and no compositing is set up. Cameras must
        /// exist before ConfigureCameras walks CamerasRoot. The effects root is created last and
        /// receives this fully built camera.
        /// </summary>
        [Inject]
        private void Init(
            IGlobalCameraService iGlobalCameraService,
            IVehicleService iVehicleService,
            [InjectOptional] LogicCameraSetting setting,
            [Inject(Id = "rainShader")] Shader rainShader,
            IFactory<LogicCameraSetting, LogicCamera, EnvironmentEffectsRoot> rainRootFactory,
            [Inject(Id = "environmentCameraTemplate")] GameObject environmentCameraTemplate,
            [Inject(Id = "vehicleCameraTemplate")] GameObject vehicleCameraTemplate,
            [Inject(Id = "effectsCameraTemplate")] GameObject effectsCameraTemplate,
            [Inject(Id = "globalCameraTemplate")] GameObject globalCameraTemplate)
        {
            _setting = setting;
            _rainShader = rainShader;

            // Assign camera template values
            _environmentCameraTemplate = environmentCameraTemplate;
            _vehicleCameraTemplate = vehicleCameraTemplate;
            _effectsCameraTemplate = effectsCameraTemplate;
            _globalCameraTemplate = globalCameraTemplate;

            // Default services
            globalCameraService = iGlobalCameraService;
            vehicleService = iVehicleService;

            cachedRenderTextures = new List<RenderTexture>(setting.NumberOfCameras);
            if (setting.EffectsLayerIndex != -1)
            {
                for (int i = 0; i < setting.NumberOfCameras; i++)
                {
                    cachedRenderTextures.Add(CreateRenderTexture("Effect_RT", i));
                }
            }

            InstanceCameras(setting);
            ConfigureCameras(setting);

            _environmentEffectsRoot = rainRootFactory.Create(setting, this);
        }

        /// <summary>
        /// Fills the FSM variables before sending the event, so the state that the event enters
        /// sees the new data. A null Target or Pivot leaves the previous FSM value in place. The
        /// cast needs behaviour to be a UnityEngine.Object, and the FSM needs an event named
        /// exactly as Behaviour's ToString.
        /// </summary>
        public void ChangeBehaviour(ICameraBehaviourData behaviour)
        {
            if (behaviour == null)
            {
                logger.LogError(logTag, "Camera Behaviour is null. Cannot change camera behaviour");
                return;
            }

            _behaviourDataVar.Value = (UnityEngine.Object)behaviour;
            if (behaviour.Target != null)
            {
                _targetVar.Value = behaviour.Target;
            }
            if (behaviour.Pivot != null)
            {
                _pivotVar.Value = behaviour.Pivot.gameObject;
            }
            _FSM.SendEvent(behaviour.Behaviour.ToString());

            CurrentBehaviour = behaviour;
        }

        /// <summary>
        /// Applies the offsets from the pivot's info for the given type, in local space relative to
        /// this object's parent.
        /// </summary>
        public void ChangePivot(Pivot pivot, PIVOT_TYPE type)
        {
            PivotTypeIsUsed pivotTypeInfo = pivot.GetPivotTypeInfo(type);
            this.transform.localPosition = pivotTypeInfo.PositionOffset;
            this.transform.localEulerAngles = pivotTypeInfo.RotationOffset;
        }

        /// <summary>
        /// While isCreatingCameras is set, a second call returns without invoking its callback.
        /// Here all the work is synchronous, so the callback runs right after reconfiguration and
        /// the flag is already cleared.
        /// </summary>
        public void ChangeRenderMode(LogicCameraSetting setting, Action<ILogicCamera> changeRenderModeCompleteAction)
        {
            if (isCreatingCameras)
            {
                return;
            }

            isCreatingCameras = true;

            ConfigureNewCameraSettings(setting);

            if (changeRenderModeCompleteAction != null)
            {
                changeRenderModeCompleteAction(this);
            }
        }

        // Configures new camera settings dynamically
        private void ConfigureNewCameraSettings(LogicCameraSetting setting)
        {
            // Records which layer types the new setting touches; types still false afterwards have
            // their cameras switched off. LAYER_GLOBAL is not preset, so global cameras change
            // only when the setting lists a global layer.
            Dictionary<LOGIC_CAMERA_LAYER_TYPE, bool> settedLayer = new Dictionary<LOGIC_CAMERA_LAYER_TYPE, bool>(3)
            {
                { LOGIC_CAMERA_LAYER_TYPE.LAYER_EFFECTS, false },
                { LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT, false },
                { LOGIC_CAMERA_LAYER_TYPE.LAYER_VEHICLE, false }
            };

            for (var i = 0; i < setting.CameraLayersWithNumber.Count; i++)
            {
                var layer = setting.CameraLayersWithNumber[i].layer;
                EnableCameras(setting, layer, settedLayer);
            }

            DeactivatedCameras(settedLayer);

            // Runs after the activation changes because both ConfigureCameras overloads place only
            // active cameras.
            ConfigureCameras(setting);

            isCreatingCameras = false;
            // _setting is replaced last, so Setting and Update see the new setting only once
            // reconfiguration has finished.
            _setting = setting;
        }

        /// <summary>
        /// Never creates cameras. Of the existing cameras for the layer type, the first
        /// NumberOfCameras are activated and get the layer's settings again, and the rest are
        /// switched off. Example: with 3 existing and NumberOfCameras 2, Camera_0 and Camera_1 go
        /// on and Camera_2 goes off; asking for 4 still leaves only 3. The lists are looked up by
        /// layer type, not by layer instance, and composite layers are handled recursively.
        /// </summary>
        private void EnableCameras(LogicCameraSetting setting, LogicCameraLayer layer, Dictionary<LOGIC_CAMERA_LAYER_TYPE, bool> settedLayer)
        {
            var numberOfCameras = setting.NumberOfCameras;
            var cameras = cameraDictionary[layer.LayerType];
            settedLayer[layer.LayerType] = true;

            for (var i = 0; i < cameras.Count; i++)
            {
                var enable = i < numberOfCameras;
                cameras[i].gameObject.SetActive(enable);
                if (enable)
                {
                    ConfigureUnityCameraSetting(layer, cameras[i].gameObject);
                }
            }

            if (layer.CompositeLayers != null && layer.CompositeLayers.Length > 0)
            {
                for (var i = 0; i < layer.CompositeLayers.Length; i++)
                {
                    EnableCameras(setting, layer.CompositeLayers[i], settedLayer);
                }
            }
        }

        /// <summary>
        /// Switches off every camera of each layer type not marked true.
        /// </summary>
        private void DeactivatedCameras(Dictionary<LOGIC_CAMERA_LAYER_TYPE, bool> settedLayers)
        {
            foreach (var kvp in settedLayers)
            {
                if (kvp.Value) { continue;}
                var cameras = cameraDictionary[kvp.Key];
                foreach (var cam in cameras)
                {
                    cam.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Set while cameras are being rebuilt or reconfigured; ChangeRenderMode and
        /// DelayedInstanceCameras clear it when they finish.
        /// </summary>
        bool isCreatingCameras = false;

        public void EnableInstancedCameras(bool enable)
        {
            StartCoroutine(DelayedEnableCameras(enable));
        }

        /// <summary>
        /// Waits until at least one camera exists, then one more end of frame, then toggles one
        /// camera per frame so activation is spread over several frames.
        /// </summary>
        IEnumerator DelayedEnableCameras(bool enable)
        {
            while (_instancedCameras == null || _instancedCameras.Count <= 0)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForEndOfFrame();

            Debug.Log(">>>>>>>>>>>>>>>>>> ENABLE CAMERAS = " + enable);

            foreach (var camera in _instancedCameras)
            {
                Debug.Log("Enabling " + camera.gameObject.name);
                camera.SetActive(enable);
                Debug.Log("done");
                yield return null;
            }
        }

        public void EnableInstancedCamerasWithLayer(bool enable, string layer){
            StartCoroutine(DelayedEnableCamerasWithLayer(enable, layer));
        }

        /// <summary>
        /// Toggles only cameras whose cullingMask includes the named layer, all in the same frame.
        /// A null or empty name toggles none.
        /// </summary>
        IEnumerator DelayedEnableCamerasWithLayer(bool enable, string layer){
            while(_instancedCameras == null || _instancedCameras.Count <=0){
                yield return new WaitForEndOfFrame();
            }

            Debug.Log(">>>>>>>>>>>>>>>>>> ENABLE CAMERAS WITH LAYER: " + layer + " = " + enable);

            foreach(var camera in _instancedCameras){
                if (layer.IsNotNull() && !layer.Equals(string.Empty) && ((LayerMask)camera.gameObject.GetComponent<Camera>().cullingMask).IsLayerInLayerMask(LayerMask.NameToLayer(layer))){
                    camera.SetActive(enable);
                }
            }
        }

        int ScreenWidth
        {
            get { return Screen.width; }

        }
        int ScreenHeight
        {
            get { return Screen.height; }
        }

        /// <summary>
        /// Destroys the post-processing profile copies first, because AddPostProProfile gave each
        /// camera its own instance. Resets the audio flag so that a rebuild can add a listener
        /// again.
        /// </summary>
        private void DestroyLogicCamera()
        {
            audioListenerHasBeenAdded = false;

            // Destroy cameras
            for (int i = 0; i < InstancedCameras.Count; i++)
            {
                PostProcessingBehaviour pp = InstancedCameras[i].GetComponent<PostProcessingBehaviour>();
                if (pp.IsNotNull())
                {
                    Destroy(pp.profile);
                }

                Destroy(InstancedCameras[i]);
            }

            InstancedCameras.Clear();
            InstancedCameras = null;
            cameraDictionary.Clear();
            cameraDictionary = null;

            // Destroy cameras
            for (var i = CamerasRoot.childCount - 1; i >= 0; i--)
            {
                // Loops from the last child because DestroyImmediate in the editor removes the
                // child at once and would shift later indices. Outside the editor, Destroy is
                // deferred to the end of the frame.
                if (Application.isEditor)
                {
                    DestroyImmediate(CamerasRoot.GetChild(i).gameObject);
                }
                else
                {
                    Destroy(CamerasRoot.GetChild(i).gameObject);
                }
            }
        }

        /// <summary>
        /// childCount reaches zero only once deferred destruction has taken effect. Four extra
        /// frames pass before rebuilding, so the child-index mapping sees only fresh children. The
        /// callback runs before isCreatingCameras is cleared.
        /// </summary>
        IEnumerator DelayedInstanceCameras(LogicCameraSetting setting, Action<ILogicCamera> changeRenderModeCompleteAction)
        {
            while (CamerasRoot.childCount > 0)
            {
                yield return new WaitForEndOfFrame();
            }

            for (int i = 0; i < 4; i++)
            {
                yield return null;
            }

            InstanceCameras(setting);
            ConfigureCameras(setting);

            if (changeRenderModeCompleteAction != null)
            {
                changeRenderModeCompleteAction(this);
            }

            isCreatingCameras = false;
        }

        IEnumerator DelayedFadeOut(){
            yield return new WaitForSeconds(2f);
        }
        
        EnvironmentEffectsRoot _environmentEffectsRoot;

        Transform _camerasRoot;
        /// <summary>
        /// Looked up on first use, so it works even when Init runs before Awake.
        /// </summary>
        private Transform CamerasRoot
        {
            get
            {
                if (_camerasRoot == null)
                {
                    _camerasRoot = TransformUtils.FindChildByName(this.transform, "Cameras");
                }
                return _camerasRoot;
            }
            set { _camerasRoot = value; }
        }

        GameObject _canvasRoot;
        private GameObject CanvasRoot
        {
            get
            {
                if (_canvasRoot == null)
                {
                    _canvasRoot = TransformUtils.FindChildByName(this.transform, "Canvas").gameObject;
                }
                return _canvasRoot;
            }
            set { _canvasRoot = value; }
        }

        /// <summary>
        /// Dictionary.Add throws on existing keys, so this needs an empty cameraDictionary. Each
        /// setting entry builds its layer tree with its own camera count.
        /// </summary>
        private void InstanceCameras(LogicCameraSetting setting)
        {
            if (setting.IncludeAudioSource && !audioListenerHasBeenAdded)
            {
                audioListenerHasBeenAdded = false;
            }
            cameraDictionary.Add(LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT, new List<Camera>());
            cameraDictionary.Add(LOGIC_CAMERA_LAYER_TYPE.LAYER_EFFECTS, new List<Camera>());
            cameraDictionary.Add(LOGIC_CAMERA_LAYER_TYPE.LAYER_VEHICLE, new List<Camera>());
            cameraDictionary.Add(LOGIC_CAMERA_LAYER_TYPE.LAYER_GLOBAL, new List<Camera>());

            _setting = setting;


            for (var i = 0; i < setting.CameraLayersWithNumber.Count; i++)
            {
                var item = setting.CameraLayersWithNumber[i].layer;
                var numberOfCameras = setting.CameraLayersWithNumber[i].numberOfCameras;
                CreateLayer(null, item, numberOfCameras, setting.IncludeAudioSource);
            }
        }

        /// <summary>
        /// The layer's parent is appended to CamerasRoot before its composite layers are built,
        /// which gives the depth-first child order that BuildLayerChildToSettingDictionary relies
        /// on. Composite layers get the same camera count as their parent.
        /// </summary>
        private void CreateLayer(LogicCameraLayer parentLayer, LogicCameraLayer cameraLayer, int numberOfCameras, bool includeAudioSource)
        {
            GameObject parent = new GameObject(string.Format("Layer_{0}", cameraLayer.Id));
            parent.transform.SetParent(CamerasRoot, false);
            parent.transform.ResetLocalTransform();

            for (int i = 0; i < numberOfCameras; i++)
            {
                GameObject c = CreateCameraForLayer(cameraLayer.LayerType, string.Format("Camera_{0}", i), parent.transform);
                InstancedCameras.Add(c);
                c.SetActive(true);
                Camera unityCamera = ConfigureUnityCameraSetting(cameraLayer, c);

                if (cameraLayer.FlareLayer)
                {
                    c.AddComponent<FlareLayer>();
                }

                AddPostProProfile(cameraLayer, c);

                // The flag is shared across layers and calls, so only the first camera created
                // with includeAudioSource true gets the listeners.
                if (!audioListenerHasBeenAdded && includeAudioSource)
                {
                    audioListenerHasBeenAdded = true;
                    c.AddComponent<AudioListener>();
                    c.AddComponent<AkAudioListener>();
                }

                cameraDictionary[cameraLayer.LayerType].Add(unityCamera);

                // On a composite layer, camera i gets render texture i and the rain shader through
                // CameraComposite.
                if (cameraLayer.IsCompositeLayer && cachedRenderTextures != null && cachedRenderTextures.Count > 0)
                {
                    CameraComposite composite = c.AddComponent<CameraComposite>();
                    composite.m_WeatherEffects = cachedRenderTextures[i];
                    composite.m_Shader = _rainShader;
                }

                // Camera i of a layer nested directly under a composite layer renders into that
                // same texture i. This needs at least numberOfCameras textures; Init creates
                // NumberOfCameras of them.
                if (parentLayer != null && parentLayer.IsCompositeLayer && cachedRenderTextures.Count > 0)
                {
                    unityCamera.targetTexture = cachedRenderTextures[i];
                }
            }

            if (cameraLayer.CompositeLayers != null && cameraLayer.CompositeLayers.Length > 0)
            {
                for (int i = 0; i < cameraLayer.CompositeLayers.Length; i++)
                {
                    CreateLayer(cameraLayer, cameraLayer.CompositeLayers[i], numberOfCameras, includeAudioSource);
                }
            }
        }

        /// <summary>
        /// Copies the layer's culling mask, cull distances, clip planes, clear flags and rendering
        /// path onto the camera. HDR is off only for global layers, and SolidColor clearing uses
        /// opaque black. EnableCameras calls this again to reapply settings to existing cameras.
        /// </summary>
        private static Camera ConfigureUnityCameraSetting(LogicCameraLayer cameraLayer, GameObject c)
        {
            Camera unityCamera = c.GetComponent<Camera>();

            //asignar la mascara a renderizar
            unityCamera.cullingMask = cameraLayer.LayersToRender.value;
            unityCamera.layerCullDistances = cameraLayer.CullDistances.cullDistances;
            unityCamera.nearClipPlane = cameraLayer.Near;
            unityCamera.farClipPlane = cameraLayer.Far;
            unityCamera.clearFlags = cameraLayer.ClearFlags;
            unityCamera.useOcclusionCulling = true;
            unityCamera.allowHDR = cameraLayer.LayerType != LOGIC_CAMERA_LAYER_TYPE.LAYER_GLOBAL;
            unityCamera.renderingPath = cameraLayer.RenderingPath;
            if (unityCamera.clearFlags == CameraClearFlags.SolidColor)
            {
                unityCamera.backgroundColor = new Color(0, 0, 0, 1);
            }
            return unityCamera;
        }

        /// <summary>
        /// Picks the template by layer type and clones it under the layer parent without keeping
        /// its world pose (false), then names it Camera_i.
        /// </summary>
        private GameObject CreateCameraForLayer(LOGIC_CAMERA_LAYER_TYPE layerType, string cameraName, Transform parentTransform)
        {
            GameObject instance = null;
            GameObject sourceTemplate = null;

            switch (layerType)
            {
                case LOGIC_CAMERA_LAYER_TYPE.LAYER_EFFECTS:
                    sourceTemplate = _effectsCameraTemplate;
                    break;
                case LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT:
                    sourceTemplate = _environmentCameraTemplate;
                    break;
                case LOGIC_CAMERA_LAYER_TYPE.LAYER_VEHICLE:
                    sourceTemplate = _vehicleCameraTemplate;
                    break;
                case LOGIC_CAMERA_LAYER_TYPE.LAYER_GLOBAL:
                    sourceTemplate = _globalCameraTemplate;
                    break;
            }

            instance = Instantiate(sourceTemplate, parentTransform, false);
            if (instance != null)
            {
                instance.name = cameraName;
            }

            return instance;
        }

        private void ConfigureCameras(LogicCameraSetting setting)
        {
            // Vehicle camera data wins whenever the service is ready and supplies it; otherwise
            // the total field of view is split evenly across screens.
            if (vehicleService.IsServiceReady && vehicleService.StaticInfo.CameraData.IsNotNull())
            {
                ConfigureCameras(setting, vehicleService.StaticInfo.CameraData);
            }
            else
            {
                // Example with FullWidth 3, FullHeight 1, three cameras and FieldOfView 90: aspect
                // 3, per-camera fieldOfView 30, totalWidth 1, totalDistance 0.5/tan 15° ≈ 1.866,
                // totalSeparationAngle 2·atan(0.5/1.866) = 30°, fieldOfView90Angle 90, screenCast
                // 1.
                Rect targetAreaRect = new Rect(0, 0, 1, 1);

                int numberOfCameras = setting.NumberOfCameras;

                // The full composite aspect
                float aspect = (globalCameraService.FullWidth(setting.PositionsToUse) * targetAreaRect.width) / globalCameraService.FullHeight(setting.PositionsToUse);

                // The angular field of view of the camera
                float fieldOfViewOriginal = setting.FieldOfView;

                // Angular field of view normalized for the number of monitors we are using
                float fieldOfView = fieldOfViewOriginal / numberOfCameras;

                // Convert to radians
                float fieldOfViewRadians = fieldOfView * Mathf.PI / 180f;

                // Width of the TV monitor in cameras units (at 1 camera unit distance)
                float totalWidth = (globalCameraService.FullWidth(setting.PositionsToUse) * targetAreaRect.width) / numberOfCameras;

                // Distance of the camera to the monitor
                float totalDistance = Mathf.Abs((totalWidth / 2) / Mathf.Tan((fieldOfViewRadians / 2)));

                // Separation between the two monitor's planes in the units of the camera's view plane.
                float totalSeparationAngleRad = 2 * Mathf.Atan((globalCameraService.FullHeight(setting.PositionsToUse) / 2) / totalDistance);
                float totalSeparationAngle = (180 * totalSeparationAngleRad) / Mathf.PI;

                //En el caso que no se ponga field of view 90 grados
                float fieldOfView90Angle = numberOfCameras * totalSeparationAngle;
                float rectOffsetX = targetAreaRect.width / numberOfCameras;
                float screenCast = aspect / numberOfCameras;
                // Maps each CamerasRoot child index to its entry in CameraLayersWithNumber; it is
                // valid only once all layer parents exist.
                var layerCameraIndexes = BuildLayerChildToSettingDictionary(setting);

                // Position of viewport, one after the other horizontally, moving inside of
                // the target area parameter
                for (int c = 0; c < CamerasRoot.childCount; c++)
                {
                    Transform cameraTransformParent = CamerasRoot.GetChild(c);
                    // The cameras switched on, also while this camera is still inactive (injected
                    // before its activation).
                    Camera[] child = cameraTransformParent.gameObject.GetComponentsInChildren<Camera>(true).Where(camera => camera.gameObject.activeSelf).ToArray();
                    // Layer parents with no active cameras are skipped entirely.
                    if (child.Length == 0)
                    {
                        continue;
                    }

                    // Field of view separation
                    float angleIncrement = -setting.FieldOfView / 2 - fieldOfView / 2;

                    // Viewport angle separation
                    float viewportAngleIncrement = 0 - fieldOfView90Angle / 2 - totalSeparationAngle / 2;
                    float viewportOffsetX = targetAreaRect.x;

                    // Children mapped to a global layer are left as they are.
                    var layerCameraSetting = setting.CameraLayersWithNumber[layerCameraIndexes[c]];
                    if (layerCameraSetting.layer.LayerType == LOGIC_CAMERA_LAYER_TYPE.LAYER_GLOBAL)
                    {
                        continue;
                    }

                    // Each pass adds fieldOfView before use. In the example, yaw starts at -45-15
                    // = -60, giving -30, 0 and 30, so three 30° cameras sit side by side across
                    // 90°.
                    for (int i = 0; i < child.Length; i++)
                    {
                        viewportAngleIncrement += totalSeparationAngle;
                        angleIncrement += fieldOfView;

                        //Las camaras hijas del hijo de camaras, aka las camaras que realmente renderizan
                        Camera childCamera = child[i];
                        // Vertical field of view comes from the height-based angle (30 in the
                        // example), and aspect from the per-screen share of the full aspect.
                        childCamera.fieldOfView = totalSeparationAngle;
                        // depth c+1 makes later CamerasRoot children draw over earlier ones.
                        childCamera.depth = c + 1;
                        childCamera.aspect = screenCast;
                        // Display and viewport come from the layer's positionsToOverride when it
                        // has any, otherwise from setting.PositionsToUse. Either list is indexed
                        // by camera position, so it needs an entry for every active camera.
                        globalCameraService.SetDisplay(childCamera, layerCameraSetting.positionsToOverride.Any() ? layerCameraSetting.positionsToOverride[i] : setting.PositionsToUse[i]);
                        globalCameraService.SetViewportRect(childCamera, layerCameraSetting.positionsToOverride.Any() ? layerCameraSetting.positionsToOverride[i] : setting.PositionsToUse[i]);

                        if (!string.IsNullOrEmpty(layerCameraSetting.tag))
                        {
                            childCamera.tag = layerCameraSetting.tag;
                        }

                        childCamera.transform.localRotation = Quaternion.Euler(new Vector3(0, angleIncrement, 0));
                        viewportOffsetX += rectOffsetX;
                    }
                }
            }
        }

        /// <summary>
        /// For each camera index, takes fieldOfView, local position and orientation from
        /// cameraData. GetComponentsInChildren without includeInactive counts and indexes only
        /// active cameras.
        /// </summary>
        void ConfigureCameras(LogicCameraSetting setting, CameraVehicleData cameraData){
            Debug.LogError("[EMERGENCY] Configuring Cameras: " + setting.name + "N Cameras: " + setting.NumberOfCameras);

            var layerCameraIndexes = BuildLayerChildToSettingDictionary(setting);
            for(int parentCamera = 0; parentCamera < CamerasRoot.childCount; parentCamera++){
                Transform cameraTransform = CamerasRoot.GetChild(parentCamera);
                Camera[] cameras = cameraTransform.gameObject.GetComponentsInChildren<Camera>();
                var layerCameraSetting = setting.CameraLayersWithNumber[layerCameraIndexes[parentCamera]];
                if (layerCameraSetting.layer.LayerType == LOGIC_CAMERA_LAYER_TYPE.LAYER_GLOBAL)
                {
                    continue;
                }

                for(int cameraN = 0; cameraN < cameras.Length; cameraN++){
                    Camera currentCamera = cameras[cameraN];
                    CameraData data = cameraData.GetData(cameraN);
                    currentCamera.fieldOfView = data.fieldOfView;
                    currentCamera.depth = parentCamera + 1;
                    currentCamera.transform.localPosition = data.position;
                    currentCamera.transform.localRotation = Quaternion.Euler(data.orientation);
                    globalCameraService.SetDisplay(currentCamera, layerCameraSetting.positionsToOverride.Any() ? layerCameraSetting.positionsToOverride[cameraN] : setting.PositionsToUse[cameraN]);
                    globalCameraService.SetViewportRect(currentCamera, layerCameraSetting.positionsToOverride.Any() ? layerCameraSetting.positionsToOverride[cameraN] : setting.PositionsToUse[cameraN]);

                    if (!string.IsNullOrEmpty(layerCameraSetting.tag))
                    {
                        currentCamera.tag = layerCameraSetting.tag;
                    }
                }
            }
        }

        /// <summary>
        /// Fixed 1920×1080 with a 24-bit depth buffer. The name includes a random number from 1000
        /// to 9998, for example RT_4821_Effect_RT_0. Create allocates the texture immediately.
        /// </summary>
        private RenderTexture CreateRenderTexture(string parentName, int index)
        {
            RenderTexture result = new RenderTexture(
                1920,
                1080,
                24,
                RenderTextureFormat.ARGB32,
                RenderTextureReadWrite.sRGB);

            result.name = string.Format("RT_{2}_{0}_{1}", parentName, index, UnityEngine.Random.Range(1000, 9999));

            result.antiAliasing = 1;
            result.anisoLevel = 0;
            result.autoGenerateMips = false;
            result.useMipMap = false;
            result.filterMode = FilterMode.Bilinear;
            result.wrapMode = TextureWrapMode.Clamp;
            result.Create();
            return result;
        }

        /// <summary>
        /// One texture per camera index, shared by the composite layer's camera and the nested
        /// layer camera with the same index; OnDestroy releases them.
        /// </summary>
        List<RenderTexture> cachedRenderTextures;

        /// <summary>
        /// Releases the GPU memory of each created texture and logs every texture name in one
        /// message.
        /// </summary>
        void OnDestroy()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("Destroying Logic Camera render textures: **********");

            for (int i = 0; i < cachedRenderTextures.Count; i++)
            {
                RenderTexture texture = cachedRenderTextures[i];
                builder.AppendLine(string.Format(" >> {0}", texture.name));

                if (texture != null && texture.IsCreated())
                {
                    texture.DiscardContents();
                    texture.Release();
                    texture = null;
                }
            }
            logger.Log(builder.ToString());
            cachedRenderTextures.Clear();
            cachedRenderTextures = null;
        }

        bool audioListenerHasBeenAdded;

        /// <summary>
        /// Adds the component only when the layer supplies a profile, and the layer's profile wins
        /// over the template's. If there is no profile, or its name contains "Empty", the component
        /// is removed. Otherwise the camera gets a copy, so per-camera changes leave the shared
        /// asset alone; DestroyLogicCamera destroys that copy.
        /// </summary>
        private void AddPostProProfile(LogicCameraLayer cameraLayer, GameObject c)
        {
            PostProcessingBehaviour postProProfile = c.GetComponent<PostProcessingBehaviour>();

            if (postProProfile.IsNull() && cameraLayer.PostProcessingProfile != null)
            {
                postProProfile = c.AddComponent<PostProcessingBehaviour>();
            }

            if (postProProfile.IsNotNull())
            {
                PostProcessingProfile profileToApply = cameraLayer.PostProcessingProfile == null
                    ? postProProfile.profile
                    : cameraLayer.PostProcessingProfile;

                if (profileToApply.IsNull() || profileToApply.name.Contains("Empty"))
                {
                    Destroy(postProProfile);
                    return;
                }

                postProProfile.profile = Instantiate(profileToApply);
            }
        }

        // This method must be called when CamerasRoot is completely populated with all the
        // cameras so we can create a dictionary with child to cameraLayer.
        private Dictionary<int, int> BuildLayerChildToSettingDictionary(LogicCameraSetting setting)
        {
            // Each entry takes one child for its layer plus one per direct composite layer.
            // Example: entries A (two composites) and B (none) give {0:0, 1:0, 2:0, 3:1}.
            Dictionary<int, int> result = new Dictionary<int, int>();
            int childIndex = -1;

            for (int i = 0; i < setting.CameraLayersWithNumber.Count; i++)
            {
                var cameraLayerNumberCameras = setting.CameraLayersWithNumber[i];
                result.Add(++childIndex, i);

                for (int j = 0; j < cameraLayerNumberCameras.layer.CompositeLayers.Length; j++)
                {
                    result.Add(++childIndex, i);
                }
            }
            return result;
        }
        public override string ToString()
        {
            return string.Format("LogicCamera [{0}]", this.name);
        }
        #endregion
    }
}
