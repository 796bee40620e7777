using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// Root of the precipitation effects of one logic camera: its cone and the layers the cone is
    /// put on for PI cameras, PO cameras and any other camera.
    /// </summary>
    public class EnvironmentEffectsRoot : MonoBehaviour
    {
        public EnvironmentEffectsCone RainConeGameObject;

        public LayerMask _layerDefault;
        public LayerMask _layerPI;
        public LayerMask _layerPO;

        /// <summary>
        /// The layer index of a single-layer mask (its lowest set bit); 0 for an empty mask.
        /// </summary>
        public int GetIndexValue(LayerMask layerMask)
        {
            int mask = layerMask.value;
            for (int i = 0; i < 32; i++)
            {
                if ((mask & (1 << i)) != 0)
                    return i;
            }
            return 0;
        }
    }
}
