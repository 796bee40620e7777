/*
 * Holds render textures and skinned mesh renderers for vehicle rearviews. Validation fails only
 * when the render texture list is null or empty; otherwise it defers to the base check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VehicleRearviewsDescriptor : BaseVehicleDescriptor
{
    public List<RenderTexture> rearviews = new List<RenderTexture>();
    public List<SkinnedMeshRenderer> rearviewsRenderers = new List<SkinnedMeshRenderer>();

    public override bool ValidateDescriptor()
    {
        if (ObjectUtil.IsNull(rearviews) || !rearviews.Any())
        {
            ValidateMsg = "There is no Rearviews attached to Vehicle Rearview Descriptor. Please fill";
            return false;
        }

        return base.ValidateDescriptor();
    }
}
