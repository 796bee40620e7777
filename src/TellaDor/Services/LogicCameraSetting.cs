using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// How a logic camera renders: its slot, its field of view spread over the screen positions it
    /// uses (one render camera per position), and the camera layers it builds.
    /// </summary>
    public class LogicCameraSetting : ScriptableObject
    {
        /// <summary>
        /// One camera layer and how many render cameras it gets. Non-empty positionsToOverride
        /// replaces the setting's PositionsToUse for this layer; a tag, when set, is given to its
        /// cameras.
        /// </summary>
        [Serializable]
        public class CameraLayerWithNumber
        {
            public LogicCameraLayer layer;
            public int numberOfCameras = 1;
            public string tag;
            public List<ScreenConfiguration.ScreenPosition> positionsToOverride = new List<ScreenConfiguration.ScreenPosition>();
        }

        public string Id;

        public LOGIC_CAMERAS CameraType;

        [Range(1f, 360f)]
        public float FieldOfView = 60f;

        public List<ScreenConfiguration.ScreenPosition> PositionsToUse = new List<ScreenConfiguration.ScreenPosition>();

        public List<CameraLayerWithNumber> CameraLayersWithNumber = new List<CameraLayerWithNumber>();

        /// <summary>
        /// Index of the effects layer in CameraLayersWithNumber, or -1 when there is none (then no
        /// effect render textures are made).
        /// </summary>
        public int EffectsLayerIndex = -1;

        public bool IncludeAudioSource;

        /// <summary>
        /// One render camera per screen position used.
        /// </summary>
        public int NumberOfCameras
        {
            get { return PositionsToUse.Count; }
        }
    }
}
