/*
 * Builds the general panel title from the remote vehicle and the exercise scenario. The injected
 * Initialize resolves the vehicle title at once when a remote vehicle exists, or else waits for
 * OnRemoteVehicle. InitializeComponent resolves the scenario title from the exercise parameters,
 * and ShowComponent joins the two as localized upper-case text.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using TellaDor.Services;
using TellaDor.Configuration;
using VehicleDynamics;

namespace TellaDor.HUD {
    public class HCOM_PI_GeneralPanel : AbstractHComponent {
        #region Injected Members
        [Inject]
        private void Initialize(IContextService contextService, IConfiguration configuration, IVehicleService vehicleService) {
            _contextService = contextService;
            _configuration = configuration;
            _vehicleService = vehicleService;
            _paramDB = _configuration.SimulationParametersDB;
            if (_vehicleService.RemoteMotorVehicle == null) {
                _vehicleService.OnRemoteVehicle += OnRemoteVehicle;
            } else {
                GetVehicleTitle();
            }
        }

        /// <summary>
        /// Maps the remote vehicle's MenuKey to the Title of the VEHICLE_TYPE entry with that
        /// value. A null or empty key leaves the title empty, and First throws when no entry
        /// matches.
        /// </summary>
        private void GetVehicleTitle() {
            vehicle = string.Empty;
            if (ObjectUtil.IsNotNull(_vehicleService.RemoteStaticInfo.MenuKey) && !_vehicleService.RemoteStaticInfo.MenuKey.Equals(string.Empty)) {
                vehicle = _paramDB.GetParamByID("VEHICLE_TYPE").Values.
                First(x => x.Value.Equals(_vehicleService.RemoteStaticInfo.MenuKey)).Title;
            }
        }
        #endregion
        #region Private Fields/Properties
        private HDES_PI_GeneralPanel generalPanelDescriptor;
        private IContextService _contextService;
        private IConfiguration _configuration;
        private IVehicleService _vehicleService;
        private ParamDB _paramDB;

        private string scene;
        private string vehicle;
		#endregion
		#region Public Methods
		/// <summary>
		/// Stores the screen data so OnRemoteVehicle can redraw later, and writes nothing until a
		/// remote vehicle exists. The localized upper-case vehicle and scene titles are joined by "
		/// - " only when both are non-empty; when one is missing, the other stands alone.
		/// </summary>
		public override void ShowComponent(object screenData) {
            _screenData = screenData;
            if (ObjectUtil.IsNotNull(_vehicleService) && ObjectUtil.IsNotNull(_vehicleService.RemoteMotorVehicle)) {
                generalPanelDescriptor.Title.text = ((ObjectUtil.IsNotNull(vehicle) && !vehicle.Equals(string.Empty)) ? Localization.Get(vehicle).ToUpper() : string.Empty)
                     + ((ObjectUtil.IsNull(vehicle) || vehicle.Equals(string.Empty) || ObjectUtil.IsNull(scene) || scene.Equals(string.Empty)) ? string.Empty : " - ")
                     + ((ObjectUtil.IsNotNull(scene) && !scene.Equals(string.Empty)) ? Localization.Get(scene).ToUpper() : string.Empty);
            }
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            base.InitializeComponent(screen, descriptor);
            generalPanelDescriptor = (HDES_PI_GeneralPanel)descriptor;
            scene = string.Empty;
            if (_contextService.CurrentExerciseParameteres.TryGetValue("SCENARIO", out scene)) {
                scene = _paramDB.GetParamByID("SCENARIO")
                  .Values.First(x => x.Value.Equals(scene)).Title;
            }
        }

        private void OnRemoteVehicle() {
            _vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
            GetVehicleTitle();
            ShowComponent(_screenData);
        }

        private void OnDestroy() {
            if (_vehicleService != null) {
                _vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
            }
        }
        #endregion
    }
}
