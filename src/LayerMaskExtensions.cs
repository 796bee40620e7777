using UnityEngine;

public static class LayerMaskExtensions
{
    /// <summary>
    /// True when the mask has the layer's bit set; a layer index outside 0..31 (such as the -1 of
    /// an unknown layer name) is in no mask.
    /// </summary>
    public static bool IsLayerInLayerMask(this LayerMask layerMask, int layer)
    {
        if (layer < 0 || layer > 31)
            return false;

        return (layerMask.value & (1 << layer)) != 0;
    }
}
