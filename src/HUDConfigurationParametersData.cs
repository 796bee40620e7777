/*
 * Stores, as a Unity asset, which HUD configuration options are offered: on/off flags for load,
 * load type, load viscosity, speed limiter, cruise speed, blind spot, parking sensor and snow
 * thickness, plus a list of allowed load type ids. The fields are private and serialized, so their
 * values come only from the asset, and the properties only read them.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUDConfigurationParametersData : ScriptableObject {

    [SerializeField]
    private bool _allowableLoad;
    [SerializeField]
    private bool _allowableLoadType;
    [SerializeField]
    private List<TellaDor.HUD.LoadTypeId> _allowableLoadTypeList;
    [SerializeField]
    private bool _allowableLoadViscosity;
    [SerializeField]
    private bool _speedLimiterOnBoard;
    [SerializeField]
    private bool _cruiseSpeedOnBoard;
    [SerializeField]
    private bool _blindSpotOnBoard;
    [SerializeField]
    private bool _parkingSensorOnBoard;
    [SerializeField]
    private bool _snowThickness;

    public bool AllowableLoad {
        get { return _allowableLoad; }
    }

    public bool AllowableLoadType {
        get { return _allowableLoadType; }
    }

    /// <summary>
    /// Returns the serialized list instance itself, not a copy, so adding or removing entries
    /// through it changes this asset's in-memory data for every reader.
    /// </summary>
    public List<TellaDor.HUD.LoadTypeId> AllowableLoadTypeList {
        get { return _allowableLoadTypeList; }
    }

    public bool AllowableLoadViscosity {
        get { return _allowableLoadViscosity; }
    }

    public bool SpeedLimiterOnBoard {
        get { return _speedLimiterOnBoard; }
    }

    public bool CruiseSpeedOnBoard {
        get { return _cruiseSpeedOnBoard; }
    }

    public bool BlindSpotOnBoard {
        get { return _blindSpotOnBoard; }
    }

    public bool ParkingSensorOnBoard {
        get { return _parkingSensorOnBoard; }
    }

    public bool SnowThickness {
        get { return _snowThickness; }
    }
}
