/*
 * Environment manager for debug runs that holds one empty GameObject parented under the
 * Environment transform and returns nothing else: the preset lists are plain properties, the rain
 * object is null and adding to it does nothing.
 */
using TellaDor.Services;

using TellaDor.Services.EnvironmentService;

using System.Collections.Generic;

using System;

using UnityEngine;



public class DebugEnvironmentManager {

    private Transform dummyTransform;

    public DebugEnvironmentManager() {
        // Each instance creates a new GameObject in the active scene, so constructing several
        // leaves several objects under Environment.
        dummyTransform = new GameObject("DebugEnvironmentManager").transform;
        TransformUtils.AddTransformTo(dummyTransform, "Environment");
    }



    public Transform Transform {
        get {
            return dummyTransform;
        }
    }

    public List<string> FogPresets {
        get;
        private set;
    }

    public GameObject RainOut { get { return null; } }

    public List<string> WindPresets {
        get;
        set;
    }

    public List<string> AquaplaningPresets {
        get;
        set;
    }

    public List<string> OilPresets {
        get;
        set;
    }

    public List<string> IcyPresets {
        get;
        set;
    }

    public List<string> RainyPresets {
        get;
        set;
    }

    public List<string> HailPresets {
        get;
        set;
    }

    public List<string> DegradedAsphaltPresets {
        get;
        set;
    }



    public void AddToRainOut(Transform t) {

    }

    /// <summary>
    /// Returns a new empty list on every call.
    /// </summary>
    public List<GameObject> GetRainObjects() {
        return new List<GameObject>();
    }
}
