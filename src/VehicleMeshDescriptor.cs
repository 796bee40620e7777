/*
 * Swaps one material slot of the main skinned mesh to a chosen skin's material. SetSkinById picks
 * the first skin with the given id, stores it as CurrentSkin and writes its material into the slot
 * given by its materialIndex. An unknown id leaves CurrentSkin null and the mesh unchanged.
 * Validation runs the base check first, then, if skins exist, requires unique ids, in-range and
 * identical material indices, and non-null materials.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VehicleMeshDescriptor : BaseVehicleDescriptor
{
    [NotNull] public SkinnedMeshRenderer mainSkinnedMesh;
    public List<Skin> skins;

    #region Current Skin

    public Skin CurrentSkin;

    public void SetSkinById(Skin.Id id)
    {
        CurrentSkin = skins.FirstOrDefault(s => s.id == id);
        if (ObjectUtil.IsNull(CurrentSkin)) return;

        ChangeSkin(CurrentSkin);
    }

    #endregion

    #region Change Skin and material  Functions

    [System.Serializable]
    public class Skin
    {
        public Id id;
        [NotNull] public Material material;
        [Range(0,5)]public int materialIndex;

        public enum Id
        {
            Default,
            Living,
            Dangerous,
            Divisible,
            Indivisible,
        }
    }

    private void ChangeSkin(Skin skin)
    {
        ChangeMaterial(skin.material, skin.materialIndex);
    }

    private void ChangeMaterial(Material newMaterial, int index)
    {
        // Replaces one slot in a copy of the shared material list and assigns the whole list back;
        // an index past the list's length throws.
        Material[] materials = (Material[])mainSkinnedMesh.sharedMaterials.Clone();
        materials[index] = newMaterial;
        mainSkinnedMesh.sharedMaterials = materials;
    }

    #endregion

    #region Validate

    public override bool ValidateDescriptor()
    {
        if (!base.ValidateDescriptor()) return false;

        if (ObjectUtil.IsNotNull(skins) && skins.Count > 0)
        {
            if (!ValidateUniqueId()) return false;
            if (!ValidateMaterialIndex()) return false;
            if (!ValidateMaterialNotNull()) return false;
        }

        ValidateMsg = "Everything ok";
        return true;
    }

    private bool ValidateUniqueId()
    {
        bool differentSkins = skins.Select(skin => skin.id).Distinct().Count() == skins.Count;
        if (!differentSkins)
        {
            ValidateMsg = "Duplicated Id in skin list.";
            return false;
        }

        return true;
    }

    private bool ValidateMaterialIndex()
    {
        int numberMaterials = mainSkinnedMesh.sharedMaterials.Length;
        foreach (Skin skin in skins)
        {
            // Only the upper bound is tested: with 3 materials, index 3 fails and the message
            // reports 2 as the maximum.
            if (skin.materialIndex >= numberMaterials)
            {
                ValidateMsg = $"Skin with Id: {skin.id} has a material index: {skin.materialIndex}. Mesh {mainSkinnedMesh.name} maximun material index is {numberMaterials - 1}.";
                return false;
            }
        }

        // All skins must target the same slot, so each switch overwrites the previous skin's
        // material. For example, indices 2,2,2 pass and 2,2,3 fail.
        bool sameMaterialIndex = skins.Select(skin => skin.materialIndex).Distinct().Count() == 1;
        if (!sameMaterialIndex)
        {
            ValidateMsg = "Not all the material index are equals";
            return false;
        }

        return true;
    }

    private bool ValidateMaterialNotNull()
    {
        foreach (Skin current in skins)
        {
            if (current.material == null)
            {
                ValidateMsg = "Skin Material is null in skin with Id: " + current.id + ".";
                return false;
            }
        }

        return true;
    }

    #endregion

    private void OnDestroy()
    {
        // Destroys the materials returned by the renderer's materials property when this component
        // is destroyed.
        foreach (var material in mainSkinnedMesh.materials)
        {
            Destroy(material);
        }
    }
}
