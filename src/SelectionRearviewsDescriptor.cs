/*
 * Holds two lists of rearview SkinnedMeshRenderers, the selection rearviews and the rearview
 * objects, and validates them in order. Each list must be non-null and non-empty, and then every
 * entry of each must be non-null. The first failing check sets ValidateMsg and stops. When all
 * pass the base check decides, and OnValidate logs an editor error on failure.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class SelectionRearviewsDescriptor : BaseVehicleDescriptor
{
    public List<SkinnedMeshRenderer> selectionRearviews = new List<SkinnedMeshRenderer>();

    public List<SkinnedMeshRenderer> rearviewsObjects = new List<SkinnedMeshRenderer>();

    public override bool ValidateDescriptor()
    {
        if (ObjectUtil.IsNull(selectionRearviews) || selectionRearviews.Count == 0)
        {
            ValidateMsg = "Selection Rearviews list in SelectionRearviews descriptor is empty. Please fill";
            return false;
        }

        if (ObjectUtil.IsNull(rearviewsObjects) || rearviewsObjects.Count == 0)
        {
            ValidateMsg = "Rearviews list in Rearviews descriptor is empty. Please fill";
            return false;
        }

        // Null entries are checked only after both lists are known to be non-empty, so the
        // emptiness messages take priority.
        for (int i = 0; i < selectionRearviews.Count; i++)
        {
            if (selectionRearviews[i] == null)
            {
                ValidateMsg = $"Selection Rearview: {i} is null. Please check";
                return false;
            }
        }

        for (int i = 0; i < rearviewsObjects.Count; i++)
        {
            if (rearviewsObjects[i] == null)
            {
                ValidateMsg = $"Rearview Object: {i} is null. Please check";
                return false;
            }
        }

        return base.ValidateDescriptor();
    }

    private void OnValidate()
    {
        if (!ValidateDescriptor()) Debug.LogError($"Rearview Descriptor error in: {gameObject.name} .Please check.", gameObject);
    }
}
