/*
 * Per-scene service that collects RearviewDescriptors and applies camera settings from the
 * RearviewsConfigurations resource to each one. It also lets the user cycle through the mirrors
 * and aim them with the mouse. Initialization runs once the main vehicle is ready, or at once in
 * replay: it spawns or finds the mirror pivots, applies the configurations and gathers the
 * selection highlights and unlit mirror materials. Tick handles the configuration button, forwards
 * mouse axes to the selected mirror's camera and closes the popup after a period without input.
 * Left and right mirror materials can be switched through a shader float, and FinalizeInScene
 * tears down the pivots and their textures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.SimulatorModes;
using UnityEngine;
using TellaDor.HUD;
using TellaDor.Log;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

namespace TellaDor.Services
{
    public class RearviewService : AbstractService, IRearviewService, IDisposable, ITickable, ISceneService, IService
    {
        /// <summary>
        /// Input action ids passed to inputService for the configuration button and for the
        /// vertical and horizontal mouse axes.
        /// </summary>
        private const int ShowRearviewConfigurationAction = 281;
        private const int MouseAxisVAction = 280;
        private const int MouseAxisHAction = 279;

        private List<RearviewDescriptor> _rearviews = new List<RearviewDescriptor>();
        /// <summary>
        /// -1 means no mirror has been selected yet, so the first button press selects index 0.
        /// </summary>
        private int currentRearviewIndex = -1;
        private IInputService inputService;
        private IGUIService _guiService;
        private ISimulatorModes simMode;
        private IVehicleService vehicleService;
        private IVehicleFactoryService vehicleFactoryService;
        private IInputMapService inputmapService;
        private GameObject _camera;
        /// <summary>
        /// Highlight meshes keyed by GameObject name; OnNextCameraConf looks them up as
        /// "Selection_" plus the mirror's name.
        /// </summary>
        private Dictionary<string, SkinnedMeshRenderer> _selectionRearviewsDictionary = new Dictionary<string, SkinnedMeshRenderer>();
        private float _popupStartTime;
        /// <summary>
        /// Seconds without mouse input after which the popup closes; Tick resets the start time
        /// whenever an axis is nonzero.
        /// </summary>
        [Range(1f,5f)]
        public float rearviewConfigurationPopupTimeout = 5f;
        private bool _checkForTimeout = false;
        private readonly string logTag = "RearviewService";
        private RearviewDescriptor[] _initialRearviewsDescriptor;
        private RearviewDescriptor currentRearview;
        private RearviewConfiguration _rearviewsConfigurations;
        private SkinnedMeshRenderer currentSeletionRearview;
        private List<SkinnedMeshRenderer> _rearviewsDescriptor = new List<SkinnedMeshRenderer>();
        private List<Material> _leftMaterialRearview = new List<Material>();
        private List<Material> _rightMaterialRearview = new List<Material>();
        private const string leftCons = "Left";
        private const string rightCons = "Right";
        /// <summary>
        /// Only materials whose shader has exactly this name are collected for switching.
        /// </summary>
        private string shaderUnlit = "SMK/Unlit";
        private GameObject _rearviewPivots;
        
        public RearviewService(ServiceHelper serviceHelper, IInputService inputService, IGUIService guiService,
            ISimulatorModes simMode, IVehicleService vehicleService, 
            IVehicleFactoryService vehicleFactoryService, IInputMapService inputmapService) : base(serviceHelper)
        {
            this.inputService = inputService;
            this._guiService = guiService;
            this.simMode = simMode;
            this.vehicleService = vehicleService;
            this.vehicleFactoryService = vehicleFactoryService;
            this.inputmapService = inputmapService;
        }

        /// <summary>
        /// Assigning replaces the whole list, including any mirrors already registered through
        /// AddRearview.
        /// </summary>
        public List<RearviewDescriptor> Rearviews
        {
            get { return _rearviews; }
            set { _rearviews = value; }
        }

        public override event ServiceReady OnServiceReady;

        public override event ServiceInitializationFailed OnServiceFailed;
        public event Action<bool> OnRightSwitched;
        public event Action<bool> OnLeftSwitched;

        public RearviewConfiguration RearviewsConfigurations
        {
            get { return _rearviewsConfigurations; }
            set { _rearviewsConfigurations = value; }
        }

        /// <summary>
        /// Reports a failure and stops if CheckInstance returns true. In replay mode the scene
        /// objects already exist, so initialization runs at once; otherwise it waits for the
        /// vehicle-ready callback.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                if (OnServiceFailed != null) OnServiceFailed(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE,
                    string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
                return;
            }

            if (simMode.IsReplayMode())
                InitiatizeOnVehicleReady();
            else
                vehicleService.SubscribeVehicleReady(InitiatizeOnVehicleReady);
        }

        private void InitiatizeOnVehicleReady()
        {
           // CreateRearviewPivots must come first because LoadConfiguration reads the descriptor
           // array it fills. Selection highlights are loaded only outside replay mode, so in
           // replay the dictionary stays empty and no highlight is shown.
           CreateRearviewPivots();
           LoadConfiguration();
            if (!simMode.IsReplayMode())
            {
                LoadRearviewsObjects();
                LoadSelectionRearviews();
            }
            if (simMode.IsReplayMode())
            {
                LoadRearviewsObjectsReplay();
            }
            IsServiceReady = true;
            if (OnServiceReady != null) OnServiceReady(this);
        }

        /// <summary>
        /// Besides dropping the lists, this detaches the pivot root, releases and clears each child
        /// descriptor's texture and destroys the root. Nulling the textures lets
        /// RearviewDescriptor.OnDestroy skip its own release. In replay mode no pivots were
        /// created, so that block is skipped.
        /// </summary>
        public void FinalizeInScene()
        {
            _rearviewsConfigurations = null;
            _selectionRearviewsDictionary.Clear();
            _selectionRearviewsDictionary = null;
            _rearviewsDescriptor = null;
            _leftMaterialRearview.Clear();
            _leftMaterialRearview = null;
            _rightMaterialRearview.Clear();
            _rightMaterialRearview = null;
            // Limpiar pivotes y sus RenderTextures
            if (_rearviewPivots != null)
            {
                _rearviewPivots.transform.SetParent(null);
                var descriptors = _rearviewPivots.GetComponentsInChildren<RearviewDescriptor>();
                for (int i = 0; i < descriptors.Length; i++)
                {
                    descriptors[i].targetRenderTexture.Release();
                    descriptors[i].targetRenderTexture = null;
                }
                UnityEngine.Object.Destroy(_rearviewPivots);
            }

            _rearviewPivots = null;
        }

        private void LoadSelectionRearviews()
        {
            List<SkinnedMeshRenderer> _selectionSkinnedMeshRenderersRearviews = vehicleService.MainVehicle.GetComponentInVehicle<SelectionRearviewsDescriptor>().selectionRearviews;

            foreach (var itSelectionRearview in _selectionSkinnedMeshRenderersRearviews)
            {
                // When names repeat, the first renderer is kept.
                if (!_selectionRearviewsDictionary.ContainsKey(itSelectionRearview.name)) _selectionRearviewsDictionary.Add(itSelectionRearview.name, itSelectionRearview);
            }
        }
        private void LoadRearviewsObjects()
        {
            _rearviewsDescriptor = vehicleService.MainVehicle.GetComponentInVehicle<SelectionRearviewsDescriptor>().rearviewsObjects;
            LoadRearviews();
        }

        private void LoadRearviewsObjectsReplay()
        {
            _rearviewsDescriptor = MonoBehaviour.FindObjectOfType<SelectionRearviewsDescriptor>().rearviewsObjects;
            LoadRearviews();
        }
        
        /// <summary>
        /// Renderers are sorted by name: "Left" is checked first, so a name with both words counts
        /// as left and a name with neither is ignored. The material lists are appended to, not
        /// cleared.
        /// </summary>
        private void LoadRearviews()
        {
            foreach (var itRearviewsDescriptor in _rearviewsDescriptor)
            {
                if (itRearviewsDescriptor.name.Contains(leftCons))
                {
                    foreach (var materialSharedMaterial in itRearviewsDescriptor.sharedMaterials)
                    {
                        if (materialSharedMaterial.shader.name == shaderUnlit)
                            _leftMaterialRearview.Add(materialSharedMaterial);
                    }
                }
                else if (itRearviewsDescriptor.name.Contains(rightCons))
                {
                    foreach (var materialSharedMaterial in itRearviewsDescriptor.sharedMaterials)
                    {
                        if (materialSharedMaterial.shader.name == shaderUnlit)
                            _rightMaterialRearview.Add(materialSharedMaterial);
                    }
                }
            }
        }

        /// <summary>
        /// In replay the pivots come from the recorded scene: any descriptor is found and all
        /// descriptors under its root are taken. Otherwise the factory instantiates them and
        /// attaches them to the handlebar when the model has a HandlebarDescriptor, or else to the
        /// vehicle itself.
        /// </summary>
        private void CreateRearviewPivots()
        {
            if (simMode.IsReplayMode())
            {
                var tempRearview = MonoBehaviour.FindObjectOfType<RearviewDescriptor>();
                _initialRearviewsDescriptor = tempRearview.gameObject.FindRootParent().GetComponentsInChildren<RearviewDescriptor>();
                return;
            }
            _rearviewPivots = vehicleFactoryService.MotorVehicleFactory.InstantiateRearviewPivots(); 
            var _handlebarDescriptor = vehicleService.MainVehicle.Model3D.GetComponent<HandlebarDescriptor>();
            if (_handlebarDescriptor == null)
                vehicleService.MainVehicle.AddChild(_rearviewPivots.transform);
            else
                _handlebarDescriptor.handlebar.AddChildAndResetItsLocalPositionAndRotation(_rearviewPivots.transform);
            _initialRearviewsDescriptor = _rearviewPivots.GetComponentsInChildren<RearviewDescriptor>();
            
            
        }

        private void LoadConfiguration()
        {
            _rearviewsConfigurations = Resources.Load<ScriptableObject>("RearviewsConfigurations") as RearviewConfiguration;
            // This only logs a warning: descriptors under the pivots that are not yet registered
            // by this point get no configuration here.
            if (_initialRearviewsDescriptor.Length > _rearviews.Count)
            {
                logger.LogWarning(logTag,
                    "El numero de descriptores de retrovisores en el componenete Rearviews no se corresponde con los retrovisores añadidos a la lista");
            }

            // Sorting by IdOrder fixes the order in which the configuration button cycles through
            // the mirrors.
            _rearviews = _rearviews.OrderBy(x => x.IdOrder).ToList();
            for (int i = 0; i < _rearviews.Count; i++)
            {
                SetConfigurationRearview(_rearviews[i]);
            }
        }

        public void Tick()
        {
            if (!IsServiceReady)
                return;

            // A press selects the next mirror and disables the "Camera" input map so the mouse
            // aims the mirror instead; CheckToHidePopup enables the map again.
            if (inputService.GetButtonDown(ShowRearviewConfigurationAction) && _rearviews.Count > 0)
            {
                this.OnNextCameraConf();
                inputmapService.SetMapEnabled("Camera", false);
            }

            if (currentRearview != null)
            {
                var currentCamera = currentRearview.RearviewCamera;
                float h = 0, v = 0;
                v = inputService.GetAxis(MouseAxisVAction);
                h = inputService.GetAxis(MouseAxisHAction);
                currentCamera.SetInput(h, v);

                // Any mouse movement restarts the popup timer, so the popup stays open while the
                // mirror is being adjusted.
                if (h != 0 || v != 0)
                    _popupStartTime = Time.time;
            }

            if (_checkForTimeout)
                CheckToHidePopup();
        }

        private void OnNextCameraConf()
        {
            if (_rearviews.Count == 0)
                return;
            // Wraps around: with 3 mirrors the index goes -1, 0, 1, 2, 0. Hiding the popup does
            // not reset it, so the next press continues from the following mirror.
            currentRearviewIndex = (currentRearviewIndex + 1)%_rearviews.Count;
            // desactivar la cámara anterior
            if (currentRearview.IsNotNull())
            {
                currentRearview.RearviewCamera.DeActivate();
            }
            if (currentSeletionRearview.IsNotNull())
                currentSeletionRearview.gameObject.SetActive(false);

            currentRearview = _rearviews[currentRearviewIndex];

            if (currentRearview.IsNotNull())
            {
                _popupStartTime = Time.time;
                _checkForTimeout = true;
                currentRearview.RearviewCamera.Activate();
                if (_selectionRearviewsDictionary.TryGetValue("Selection_" + currentRearview.name,
                    out currentSeletionRearview))
                {
                    currentSeletionRearview.gameObject.SetActive(true);
                }
            }

            // Each selection opens a new popup that does not close by itself and shows the
            // mirror's description key.
            PopUpData popUpData = ScriptableObject.CreateInstance<PopUpData>();
            popUpData.message = this.currentRearview.DescriptionKey;
            popUpData.autoClose = false;
            popUpData.hideScreenOnShow = false;
            _guiService.ShowPopup(popUpData, "DefaultBlockSmallPopupPrefab", POPUP_CLOSE_MODE.LAST);
        }

        private void CheckToHidePopup()
        {
            // Example: with the 5 s default and the last input at 12 s, the popup closes on the
            // first Tick at or after 17 s, which also releases the mirror and its highlight.
            if (Time.time - _popupStartTime >= rearviewConfigurationPopupTimeout)
            {
                _guiService.CloseLastPopup();
                inputmapService.SetMapEnabled("Camera", true);
                currentRearview = null;
                _checkForTimeout = false;
                if (currentSeletionRearview.IsNotNull())
                {
                    currentSeletionRearview.gameObject.SetActive(false);
                    currentSeletionRearview = null;
                }
            }
        }

        public void Dispose()
        {
        }

        public void OnExerciseEndInScene()
        {
            // From now on Tick returns early until the service is marked ready again.
            IsServiceReady = false;
        }

        public void AddRearview(RearviewDescriptor rearviewDescriptor)
        {
            // A failure to add is reported through OnServiceFailed and logged, not rethrown.
            try
            {
                _rearviews.Add(rearviewDescriptor);
            }
            catch (Exception)
            {
                var errorMessage = "Add RearviewCamera to list failed";
                if (OnServiceFailed.IsNotNull())
                    OnServiceFailed(this, ErrorCodes.GROUP_REARVIEW, ErrorCodes.CODE_REARVIEW_LIST,
                        errorMessage);

                logger.LogError(logTag, errorMessage);
            }
        }

        private void SetConfigurationRearview(RearviewDescriptor rearviewDescriptor)
        {
            int i;
            var setter = default(RearviewConfiguration.Sets);
            Camera rearviewCamera = rearviewDescriptor.GetComponentInChildren<Camera>();

            // Buscamos la configuración del retrovisor
            for (i = 0; i < _rearviewsConfigurations.SetsRearviews.Count; i++)
            {
                // Matches by IdConfig; the first match is used, and if none matches, setter stays
                // at default(Sets).
                if (rearviewDescriptor.IdConfig == _rearviewsConfigurations.SetsRearviews[i].ConfigurationId)
                {
                    setter = RearviewsConfigurations.SetsRearviews[i];
                    break;
                }
            }
            // Se la aplicamos
            try
            {
                // Any exception while applying the settings is reported through OnServiceFailed
                // and logged as a warning; assignments made before it stay in place.
                rearviewCamera.cullingMask = setter.CullingMask;
                rearviewCamera.layerCullDistances = setter.CullDistances.cullDistances;
                rearviewCamera.fieldOfView = setter.Fov;
                rearviewCamera.nearClipPlane = setter.Near;
                rearviewCamera.farClipPlane = setter.Far;
            }
            catch (Exception)
            {
                var errorMessage = "Set configuration RearviewCamera failed. Configuration is null";
                if (OnServiceFailed.IsNotNull())
                    OnServiceFailed(this, ErrorCodes.GROUP_REARVIEW, ErrorCodes.CODE_REARVIEW_CONF,
                        errorMessage);
                logger.LogWarning(logTag, errorMessage);
            }
        }

        /// <summary>
        /// Get Configurations
        /// </summary>
        /// <returns>Configurations</returns>
        public RearviewConfiguration GetConfigurations()
        {
            return RearviewsConfigurations;
        }

        public void SwitchLeftRearviews(bool state)
        {
            foreach (var itLeftRearview in _leftMaterialRearview)
            {
                // Shared materials are changed, so every renderer using them is affected. true
                // writes 0 to _State and false writes 1, and listeners then receive the new state.
                itLeftRearview.SetFloat("_State", state ? 0f : 1f);
            }
            if (OnLeftSwitched.IsNotNull()) OnLeftSwitched(state);
        }

        public void SwitchRightRearviews(bool state)
        {
            foreach (var itRightRearview in _rightMaterialRearview)
            {
                // Same mapping as the left side: true gives 0 and false gives 1.
                itRightRearview.SetFloat("_State",
                    state ? 0f : 1f);
            }
            if (OnRightSwitched.IsNotNull()) OnRightSwitched(state);
        }
    }
}
