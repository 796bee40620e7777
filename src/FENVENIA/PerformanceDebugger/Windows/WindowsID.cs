/*
 * Maps each debugger window id to the component type that implements it; the manager uses AllIds
 * for its button list and GetTypeForId when it adds a window. The static constructor builds the
 * table once, before any member is first used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class WindowsID
    {
        public enum Id
        {
            /// <summary>
            /// Numbering starts at 1, and these values are stored in layout files and used as GUI
            /// window ids, so reordering changes what saved layouts open.
            /// </summary>
            FPS = 1,
            Resolution,
            SystemInfo,
            QualitySettings,
            Cameras,
            CamerasPosition,
            LODGroups,
            Shaders,
            Vegetation,
            Bundle,
            Memory,
            Scenes,
            Input,
            VR,
            VRCalibration,
            SelrozoDynamic,
            Save
        };

        static Dictionary<Id, Type> windows;

        static WindowsID()
        {
            FillDictionary();
        }

        private static void FillDictionary()
        {
            windows = new Dictionary<Id, Type>();
            windows.Add(Id.FPS, typeof(FPSWindow));
            windows.Add(Id.Resolution, typeof(ResolutionWindow));
            windows.Add(Id.SystemInfo, typeof(SystemInfoWindow));
            windows.Add(Id.QualitySettings, typeof(QualitySettingsWindow));
            windows.Add(Id.Cameras, typeof(CamerasWindow));
            windows.Add(Id.CamerasPosition, typeof(CamerasPositionWindow));
            windows.Add(Id.LODGroups, typeof(LODGroupWindow));
            windows.Add(Id.Shaders, typeof(ShadersWindow));
            windows.Add(Id.Vegetation, typeof(VegetationWindow));
            windows.Add(Id.Bundle, typeof(BundleWindow));
            windows.Add(Id.Memory, typeof(MemoryWindow));
            windows.Add(Id.Scenes, typeof(ScenesWindow));
            windows.Add(Id.Input, typeof(InputWindow));
            windows.Add(Id.VR, typeof(VRWindow));
            windows.Add(Id.VRCalibration, typeof(VRCalibrationWindow));
            windows.Add(Id.SelrozoDynamic, typeof(SelrozoDynamicsWindow));
            // Every enum member has exactly one entry; Add throws if an id is listed twice.
            windows.Add(Id.Save, typeof(SaveWindow));
        }

        public static List<Id> AllIds()
        {
            // Ids come in ascending value order, FPS through Save, which is also the order of the
            // manager's buttons.
            return Enum.GetValues(typeof(Id)).Cast<Id>().ToList();
        }

        public static Type GetTypeForId(Id id)
        {
            // The indexer throws KeyNotFoundException for an id without an entry, such as one cast
            // from an unknown int.
            return windows[id];
        }
    }
}
