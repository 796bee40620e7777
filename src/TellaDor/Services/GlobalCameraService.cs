using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services.VR;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Global camera service: reads the product's screen configuration at global initialisation
    /// and puts cameras and canvases on the display and part of it that show a screen position.
    /// </summary>
    public class GlobalCameraService : IGlobalCameraService
    {
        [Inject]
        private IConfiguration configuration;
        [Inject]
        private IGlobalVRService globalVrService;

        private List<ScreenConfiguration.PositionSettings> screens;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void GlobalInitialization()
        {
            ScreenConfiguration screenConfiguration = Resources.Load<ScreenConfiguration>(globalVrService.IsVR()
                ? configuration.ProductModel.ScreenConfigurationsVR
                : configuration.ProductModel.ScreenConfigurations);
            screens = screenConfiguration.screens;

            IsServiceReady = true;
            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
        }

        /// <summary>
        /// The camera of that display: for HUD the one of a HUD monitor, for Game any other.
        /// </summary>
        public Camera GetCamera(int index, MDCameraType type)
        {
            foreach (Camera camera in Camera.allCameras)
            {
                if (camera.targetDisplay == index && (camera.GetComponent<HUDMonitor>() != null) == (type == MDCameraType.HUD))
                {
                    return camera;
                }
            }
            return null;
        }

        public void SetDisplay(Camera camera, ScreenConfiguration.ScreenPosition position)
        {
            camera.targetDisplay = Settings(position).display;
        }

        public void SetDisplay(Canvas canvas, ScreenConfiguration.ScreenPosition position)
        {
            canvas.targetDisplay = Settings(position).display;
        }

        /// <summary>
        /// The part of its display the position takes: positions sharing a display split its
        /// width in their order, e.g. the second of two 1920-wide ones gets x 0.5 to 1.
        /// </summary>
        public void SetViewportRect(Camera camera, ScreenConfiguration.ScreenPosition position)
        {
            ScreenConfiguration.PositionSettings settings = Settings(position);
            float before = 0f;
            float total = 0f;
            foreach (ScreenConfiguration.PositionSettings screen in screens)
            {
                if (screen.display == settings.display)
                {
                    if (screen == settings)
                    {
                        before = total;
                    }
                    total += screen.width;
                }
            }
            camera.rect = new Rect(before / total, 0f, settings.width / total, 1f);
        }

        public float Width(ScreenConfiguration.ScreenPosition position)
        {
            return Settings(position).width;
        }

        public float Height(ScreenConfiguration.ScreenPosition position)
        {
            return Settings(position).height;
        }

        public float FullWidth(List<ScreenConfiguration.ScreenPosition> positions)
        {
            float width = 0f;
            foreach (ScreenConfiguration.ScreenPosition position in positions)
            {
                width += Width(position);
            }
            return width;
        }

        /// <summary>
        /// The positions stand side by side, so the full height is the tallest one's.
        /// </summary>
        public float FullHeight(List<ScreenConfiguration.ScreenPosition> positions)
        {
            float height = 0f;
            foreach (ScreenConfiguration.ScreenPosition position in positions)
            {
                height = Mathf.Max(height, Height(position));
            }
            return height;
        }

        /// <summary>
        /// True when the screen positions are shown on more than one display.
        /// </summary>
        public bool IsMultiDisplay()
        {
            foreach (ScreenConfiguration.PositionSettings screen in screens)
            {
                if (screen.display != screens[0].display)
                {
                    return true;
                }
            }
            return false;
        }

        private ScreenConfiguration.PositionSettings Settings(ScreenConfiguration.ScreenPosition position)
        {
            return screens.Find(screen => screen.position == position);
        }
    }
}
