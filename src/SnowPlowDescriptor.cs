/*
 * Describes a snowplow: per-blade bones, cleaner objects and particle systems, a surface cast
 * point, and animated components grouped into left rotation, right rotation and lift. Validation
 * stops at the first failure, in this order. The blade list must be non-empty, each entry needs
 * cleaners and a particle system, the left-rotation and lift groups must be non-empty, and the
 * surface cast point must be set. OnValidate logs an editor error whenever the check fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[DisallowMultipleComponent]
public class SnowPlowDescriptor : BaseVehicleDescriptor
{
    public List<SnowPlowObjects> snowPlowObjects = new List<SnowPlowObjects>();
    public Transform surfaceCastPosition;
    public SnowplowContainer snowplowContainer = new SnowplowContainer();
    [Serializable]
    public class SnowPlowObjects
    {
        public Transform _bones;
        public GameObject _cleaners;
        public BladeParticleSystem _particleSystem;
    }

    [Serializable]
    public class SnowplowContainer
    {
        public List<AnimComponent> RotateLeftBladeContainer;
        public List<AnimComponent> RotateRightBladeContainer;
        public List<AnimComponent> LiftBladeContainer;
    }

    [Serializable]
    public class AnimComponent
    {
        public GameObject Component;
        public bool Invert;
        public float RotationA;
        public float RotationB;
    }

    public override bool ValidateDescriptor()
    {
        if (ObjectUtil.IsNull(snowPlowObjects) || !snowPlowObjects.Any())
        {
            ValidateMsg = "SnowPlows list in SnowPlows descriptor is empty. Please fill";
            return false;
        }

        foreach (var snow in snowPlowObjects)
        {
            // _bones is not checked, so an entry passes with it empty as long as cleaners and the
            // particle system are set.
            if (ObjectUtil.IsNull(snow._cleaners) || ObjectUtil.IsNull(snow._particleSystem))
            {
                ValidateMsg = "SnowPlow Objects in SnowPlows descriptor are empty. Please fill";
                return false;
            }
        }

        // Only the left-rotation and lift groups are required here; RotateRightBladeContainer may
        // stay empty and validation still passes.
        if (ObjectUtil.IsNull(snowplowContainer.RotateLeftBladeContainer) || !snowplowContainer.RotateLeftBladeContainer.Any() ||
            ObjectUtil.IsNull(snowplowContainer.LiftBladeContainer) || !snowplowContainer.LiftBladeContainer.Any())
        {
            ValidateMsg = "There is no blades attached to Snowplow Containe Descriptor. Please fill";
            return false;
        }

        if (ObjectUtil.IsNull(surfaceCastPosition))
        {
            ValidateMsg = "There is no surfere cast position attached to Snowplow Descriptor. Please fill";
            return false;
        }

        return base.ValidateDescriptor();
    }

    private void OnValidate()
    {
        if (!ValidateDescriptor()) Debug.LogError($"SnowPlow Descriptor error in: {gameObject.name} .Please check.", gameObject);
    }
}

/// <summary>
/// Pairs a blade's particle-system GameObject with the side of the plow it belongs to.
/// </summary>
[Serializable]
public class BladeParticleSystem
{
    public BladePosition     bladePosition;
    public GameObject        particleSystemGO;
    public enum BladePosition
    {
        Left,
        Right,
    }

}
