// Stand-in for Unity's UnityEngine.LayerMask: a bit mask of layers, and the layer name table (Unity's
// built-in layers plus the layers the project names; project layers that TLayer numbers keep that number).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] s_Names = BuildTable();

        private static string[] BuildTable()
        {
            var names = new string[32];
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            names[8] = "P_Ground"; names[9] = "P_Obstacle"; names[10] = "Ghost"; names[11] = "Obstacle"; names[12] = "Exercise";
            names[13] = "P_SandTerrain"; names[14] = "P_SnowPlow"; names[15] = "P_UserVehicle"; names[16] = "SandHolder";
            names[17] = "SandTerrain"; names[18] = "SandCollider"; names[19] = "AI_Car"; names[20] = "Car"; names[21] = "VehicleLogic";
            names[22] = "Wheel"; names[23] = "Digger"; names[24] = "Shovel"; names[25] = "Cargo"; names[26] = "Gravel";
            names[27] = "Stone"; names[31] = "Road";
            return names;
        }

        private int m_Mask;

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        /// <summary>Index of the named layer, or -1.</summary>
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(s_Names, layerName);

        /// <summary>Name of the layer, or "" for an unnamed or invalid index.</summary>
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
