/*
 * Holds a cargo amount in tons, clamped between the minimum and maximum, and tracks it as a fill
 * ratio. Change events fire only when the clamped amount actually changes. AddCargo and
 * SetCargoRatio both go through SetCargo.
 */
using UnityEngine;

public class CCargoContainer : MonoBehaviour {

    public delegate void CargoVariation(float previousCargo, float newCargo, TCargoType cargoType);
    public event CargoVariation OnCargoVariation = delegate { };
    public event CargoVariation OnRatioVariation = delegate { };

    [System.NonSerialized]
    public float _minCargo = 0.0f;   // In Tons
    [System.NonSerialized]
    public float _maxCargo = 100f;  // In Tons
    protected float _cargo;     // In Tons
    protected float _prevCargo;     // In Tons
    protected float _prevRatio;
    [System.NonSerialized]
    public float _ratio;
    
    [System.NonSerialized]
    public TContainerState _containerState;
    [System.NonSerialized]
    public TCargoType CargoType;

    public float GetCargo() 
    {
        return _cargo;
    }

    public virtual void SetCargo(float newCargo, TCargoType tCargo)
    {
        _prevCargo = _cargo;
        _cargo = newCargo;
        _cargo = _cargo > _maxCargo ? _maxCargo : _cargo;
        _cargo = _cargo < _minCargo ? _minCargo : _cargo;
        _prevRatio = _ratio;
        // The ratio is a 0..1 fraction of the maximum: 25 tons with a maximum of 100 gives 0.25.
        _ratio = _cargo / _maxCargo;

        if (_prevCargo != _cargo)
        {
            OnCargoVariation(_prevCargo, _cargo, CargoType);
            OnRatioVariation(_prevRatio, _ratio, CargoType);
        }
        // CargoType is assigned after the events, so handlers receive the type set by the previous
        // call.
        CargoType = tCargo;
    }

    public float AddCargo(float addCargo, TCargoType tCargo)
    {
        SetCargo(addCargo+_cargo, tCargo);
        return _cargo;
    }

    public float GetCargoRatio { get { return _ratio; } }

    public void SetCargoRatio(float cargoRatio)
    {        
        // The input is a percentage: 50 stays 50, becomes 0.5, and sets 50 tons when the maximum
        // is 100. The type passed is always Sand.
        cargoRatio = Mathf.Clamp(cargoRatio, 0.0f, 100f);
        cargoRatio /= 100f;
        SetCargo(cargoRatio * _maxCargo, TCargoType.Sand);
    }
}
