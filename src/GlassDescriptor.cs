using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The render textures of the vehicle model's glass, where the glass effects (rain, hail,
/// breakage) are drawn; the front windshield's comes first.
/// </summary>
[DisallowMultipleComponent]
public class GlassDescriptor : BaseVehicleDescriptor
{
    [SerializeField]
    private List<RenderTexture> glassRenderTextures = new List<RenderTexture>();

    public List<RenderTexture> GlassRenderTextures
    {
        get { return glassRenderTextures; }
    }
}
