using System.Collections.Generic;
using minimap;
using TellaDor.HUD;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Scene service on the minimap (with its LogicMinimap): ready once the in-game minimap panel
    /// has handed it the canvas, map root and drag area; the map starts hidden and EnableMiniMap
    /// shows or hides the panel and the minimap camera. Once ready it hands the map the scene's
    /// items: the objects with a MinimapItem (in the scene, spawned later through the spawn service,
    /// the user vehicles once spawned, the other station's vehicle once known) and the points of
    /// interest (PointOfInterestDescriptor), whose item the map makes.
    /// </summary>
    public class MiniMapService : MonoService, IMiniMapService
    {
        private HDES_IG_MinimapPanel panel;

        [Inject] private ISpawnService spawnService;

        [Inject] private VehicleDynamics.IVehicleService vehicleService;

        [Inject] private DiContainer container;

        [Inject] private TellaDor.SimulatorModes.ISimulatorModes simMode;

        private List<MinimapItem> shownItems;

        private bool pointsOfInterestMade;

        public override event ServiceReady OnServiceReady;

        public override event ServiceInitializationFailed OnServiceFailed;

        public LogicMinimap MiniMap
        {
            get { return GetComponent<LogicMinimap>(); }
        }

        public void SetMinimapConfig(IHComponentDescriptor descriptor)
        {
            panel = (HDES_IG_MinimapPanel)descriptor;
            MiniMap.MapCanvas = panel.miniMapCanvas;
            MiniMap.MMUIRoot = panel.RootPanel.GetComponent<UnityEngine.RectTransform>();
            MiniMap.DragArea = panel.DragArea.GetComponent<MinimapDragArea>();
            MiniMap.Init();
            EnableMiniMap(false);
            IsServiceReady = true;
            ShowItems();
            if (ObjectUtil.IsNotNull(OnServiceReady))
                OnServiceReady(this);
        }

        /// <summary>
        /// A panel handed again (its screen shown anew) gets every item again, in its own map root;
        /// the points of interest's items, made once, are among them.
        /// </summary>
        private void ShowItems()
        {
            shownItems = new List<MinimapItem>();
            foreach (MinimapItem item in FindObjectsOfType<MinimapItem>())
                Show(item);
            if (!pointsOfInterestMade)
            {
                foreach (PointOfInterestDescriptor point in FindObjectsOfType<PointOfInterestDescriptor>())
                    MiniMap.CreateNewItem(point.ItemInfo);
                pointsOfInterestMade = true;
            }
            spawnService.OnGOSpawn -= ShowItemsIn;
            spawnService.OnGOSpawn += ShowItemsIn;
            vehicleService.OnCompletedSpawn -= ShowVehicles;
            vehicleService.OnCompletedSpawn += ShowVehicles;
            vehicleService.OnRemoteVehicle -= ShowRemoteVehicle;
            vehicleService.OnRemoteVehicle += ShowRemoteVehicle;
        }

        /// <summary>
        /// The other station's vehicle, its copy that the network spawned here, once known.
        /// </summary>
        private void ShowRemoteVehicle()
        {
            ShowItemsIn(vehicleService.RemoteMotorVehicle.Transform.gameObject);
        }

        private void ShowVehicles()
        {
            foreach (TellaDor.Vehicles.IUserVehicle vehicle in vehicleService)
                ShowItemsIn(((Component)vehicle).gameObject);
        }

        private void ShowItemsIn(GameObject owner)
        {
            foreach (MinimapItem item in owner.GetComponentsInChildren<MinimapItem>())
                Show(item);
        }

        /// <summary>
        /// An item is shown once, however often its object is spawned again from the pool. An item
        /// of a scene that no context injects (the scenery's) gets the minimap from this scene's.
        /// The instructor's own vehicle, never driven, is not shown: its map shows the trainee's copy.
        /// </summary>
        private void Show(MinimapItem item)
        {
            if (shownItems.Contains(item) || simMode.IsInstructorMode() && vehicleService.GetUserVehicleWithChild(item.transform) != null)
                return;
            shownItems.Add(item);
            container.Inject(item);
            item.Create(MiniMap.MMUIRoot);
        }

        /// <summary>
        /// Shown, the map also takes the items of the other station's objects that the network
        /// spawned here since (the trainee's traffic at the instructor).
        /// </summary>
        public void EnableMiniMap(bool enabled)
        {
            MiniMap.MinimapCamera.enabled = enabled;
            if (panel == null)
                return;
            panel.Background.SetActive(enabled);
            panel.RootPanel.SetActive(enabled);
            panel.DragArea.SetActive(enabled);
            if (!enabled)
                return;
            foreach (MinimapItem item in FindObjectsOfType<MinimapItem>())
            {
                var identity = item.GetComponent<UnityEngine.Networking.NetworkIdentity>();
                if (identity != null && !identity.netId.IsEmpty() && !identity.hasAuthority)
                    Show(item);
            }
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
        }

        public void FinalizeInScene()
        {
            EnableMiniMap(false);
            spawnService.OnGOSpawn -= ShowItemsIn;
            vehicleService.OnCompletedSpawn -= ShowVehicles;
            vehicleService.OnRemoteVehicle -= ShowRemoteVehicle;
        }

        public void OnExerciseEndInScene()
        {
        }
    }
}
