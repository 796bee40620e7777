/*
 * Describes camera pivots on an object. Pivot carries a string id and a list of the pivot types it
 * supports, each with position and rotation offsets, and the serializable classes below hold
 * per-type override data read by OverridePivotInPI and OverrideBehaviour. Lookups scan a list and
 * return the first entry matching the pivot type. PivotTypeExtensions maps a PIVOT_TYPE onto the
 * matching TCameraState.
 */
namespace TellaDor.Services.AWSCamera
{
    using System.Collections.Generic;
    using UnityEngine;
    using TellaDor.Log;
    using UnityEngine.VR;
    using System;

    public class Pivot : MonoBehaviour
    {
        [SerializeField]
        private string id;
        [HideInInspector]
        public List<PivotTypeIsUsed> Pivots = new List<PivotTypeIsUsed>();

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// The IsActive flag is not consulted: any entry with the type counts, so an entry with
        /// IsActive false still returns true.
        /// </summary>
        public bool IsPivotTypeActive(PIVOT_TYPE ptype)
        {
            for (int i = 0; i < Pivots.Count; i++)
            {
                if (Pivots[i].pivotType == ptype)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when no entry has the type, so callers must check before reading the
        /// offsets.
        /// </summary>
        public PivotTypeIsUsed GetPivotTypeInfo(PIVOT_TYPE ptype)
        {
            for (int i = 0; i < Pivots.Count; i++)
            {
                if (Pivots[i].pivotType == ptype)
                {
                    return Pivots[i];
                }
            }
            return null;
        }

        public override string ToString()
        {
            // Pivots is formatted with the list's own ToString, which prints the list type name,
            // not the entries.
            return string.Format("[Pivot: id={0}, Pivots={1}]", id, Pivots);
        }
    }

    public static class PivotTypeExtensions
    {
        public static TCameraState Convert(PIVOT_TYPE pivot)
        {
            // Starts from DRIVING, so any PIVOT_TYPE not listed in the switch maps to
            // TCameraState.DRIVING.
            var camState = TCameraState.DRIVING;
            switch (pivot)
            {
                case PIVOT_TYPE.CINEMATIC:
                    camState = TCameraState.CINEMATIC;
                    break;
                case PIVOT_TYPE.DRIVING:
                    camState = TCameraState.DRIVING;
                    break;
                case PIVOT_TYPE.EXTERNAL:
                    camState = TCameraState.EXTERNAL;
                    break;
                case PIVOT_TYPE.SCENE:
                    camState = TCameraState.SCENE;
                    break;
                case PIVOT_TYPE.TRAFFIC:
                    camState = TCameraState.TRAFFIC;
                    break;
            }

            return camState;
        }
    }

    //tipos de pivote que usa el vehiculo, busqueda de pivotes mas efectiva para el sistema de camaras.
    [System.Serializable]
    public class PivotTypeIsUsed
    {
        public PIVOT_TYPE pivotType = PIVOT_TYPE.DRIVING;
        public bool IsActive;

        public Vector3 positionOffset;
        public Vector3 rotationOffset;

        public bool OverrideVr;
        public Vector3 positionOffsetVR;
        public Vector3 rotationOffsetVR;

        /// <summary>
        /// Sets only the type and active flag. The offsets stay zero vectors and OverrideVr stays
        /// false until set elsewhere.
        /// </summary>
        public PivotTypeIsUsed(PIVOT_TYPE pType, bool active)
        {
            this.pivotType = pType;
            this.IsActive = active;
        }

        /// <summary>
        /// Both properties switch to the VR offsets together, and only when ShouldOverride holds;
        /// otherwise the plain offsets are returned.
        /// </summary>
        public Vector3 PositionOffset { get { return ShouldOverride() ? positionOffsetVR : positionOffset; } }
        public Vector3 RotationOffset { get { return ShouldOverride() ? rotationOffsetVR : rotationOffset; } }

        private bool ShouldOverride()
        {
            // Requires OverrideVr, a present VR device, and a device model containing "openvr" or
            // "vive" in any letter case. Any other headset gets the non-VR offsets.
            return OverrideVr && VRDevice.isPresent && (VRDevice.model.ToLower().Contains("openvr") || VRDevice.model.ToLower().Contains("vive"));
        }

        public override string ToString()
        {
            // Prints the raw offset fields, not the VR-aware properties, so the VR offsets never
            // appear here.
            return string.Format("[PivotTypeIsUsed: pivotType={0}, IsActive={1}, PositionOffset={2}, RotationOffset={3}]", pivotType, IsActive, positionOffset, rotationOffset);
        }
    }

    [System.Serializable]
    public class OverridePivotInPIType
    {
        public PIVOT_TYPE pivotType = PIVOT_TYPE.DRIVING;
        public CAMERA_BEHAVIOUR OverrideCameraBehaviour;
        public BEHAVIOUR_TARGET BehaviourTarget;
        public LogicCameraSetting OverridePICameraSetting;
        public LogicCameraSetting OverridePOCameraSetting;

        public OverridePivotInPIType(PIVOT_TYPE pivotType)
        {
            this.pivotType = pivotType;
        }

    }

    [System.Serializable]
    public class OverrideBehaviourType
    {
        public PIVOT_TYPE PivotType;
        public CAMERA_BEHAVIOUR OverrideCameraBehaviour;//defaults to driving, if pivot doesnt exists in prefab
        public CAMERA_BEHAVIOUR OverrideCameraBehaviourVR;

        public OverrideBehaviourType(PIVOT_TYPE pivotType)
        {
            PivotType = pivotType;
        }
    }
}
