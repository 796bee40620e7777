/*
 * Keeps the snow thickness toggles in step with the deformable surface environment.
 * InitializeComponent shows the current default thickness and subscribes to the environment's
 * events. Later enabled events update the toggles again, and OnDestroy unsubscribes. Without a
 * deformable surface environment, nothing is wired.
 */
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD {
    public class HCOM_PI_SnowThickness : InstructorHComponent {

        private HDES_PI_SnowThickness snowThicknessDescriptor;

        [Inject]
        private IEnvironmentComponents _environmentComponents;

        #region Public Methods
        public override void ShowComponent(object screenData) {
            base.ShowComponent(screenData);
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            base.InitializeComponent(screen, descriptor);
            snowThicknessDescriptor = (HDES_PI_SnowThickness)descriptor;

            if (ObjectUtil.IsNotNull(_environmentComponents.DeformableSurfaceEnvironment)) {
                _environmentComponents.DeformableSurfaceEnvironment.OnEnvEvent += OnDeformableSurfaceEvent;
                UpdateTogglesState(_environmentComponents.DeformableSurfaceEnvironment.ThicknessSnowDefault);
            }
        }

        /// <summary>
        /// Disable events leave the toggles as they are; the default thickness is read from the
        /// event object itself after a cast.
        /// </summary>
        private void OnDeformableSurfaceEvent(IEnvironmentEvent environmentevent, bool isenabled) {
            if (isenabled) {
                UpdateTogglesState(((DeformableSurfaceEnvironment)environmentevent).ThicknessSnowDefault);
            }
        }

        /// <summary>
        /// Four modes map to four toggles; any other value changes nothing.
        /// </summary>
        private void UpdateTogglesState(ThicknessSnowMode thicknessSnowMode) {
            switch (thicknessSnowMode) {
                case ThicknessSnowMode.Snow0:
                    (snowThicknessDescriptor.SnowThickness0Selectable as Toggle).isOn = true;
                    break;
                case ThicknessSnowMode.Snow15:
                    (snowThicknessDescriptor.SnowThickness15Selectable as Toggle).isOn = true;
                    break;
                case ThicknessSnowMode.Snow30:
                    (snowThicknessDescriptor.SnowThickness30Selectable as Toggle).isOn = true;
                    break;
                case ThicknessSnowMode.Snow40:
                    (snowThicknessDescriptor.SnowThickness40Selectable as Toggle).isOn = true;
                    break;
                default:
                    break;
            }
        }

        private void OnDestroy() {
            // Reads the environment again, so the handler is removed only from the environment
            // present at destroy time.
            if (ObjectUtil.IsNotNull(_environmentComponents.DeformableSurfaceEnvironment)) {
                _environmentComponents.DeformableSurfaceEnvironment.OnEnvEvent -= OnDeformableSurfaceEvent;
            }
        }
        #endregion
    }
}
