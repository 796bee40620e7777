/*
 * Acts as a cargo container for an unload zone and tells listeners about cargo changes only when
 * the cargo type suits the zone. Dumper zones get a fixed capacity at Start, and all other zones
 * get unlimited capacity.
 */
using UnityEngine;

public class UnloadZoneContainer : CCargoContainer {

	public UnloadZone _unloadZone;
	public delegate void CargoVariationInZone(float previousCargo, float newCargo, UnloadZone Zone);
	public event CargoVariationInZone OnCargoVariationInZone = (float a , float b, UnloadZone c) => {};

    void Start()
    {
		if(_unloadZone == UnloadZone.SandDumper || _unloadZone == UnloadZone.RockDumper) {
			_maxCargo = 100000f;
		}
		else {
			_maxCargo = float.PositiveInfinity;
		}
    }

	override public void SetCargo (float newCargo, TCargoType tCargo) {
		base.SetCargo(newCargo, tCargo);
		// Fires only when the cargo after the base call differs from _prevCargo.
		if(_prevCargo != _cargo ) {
			// Cargo is better be from same type as dumperzone type.
			bool CargoEqualsToZone = (tCargo == TCargoType.Sand && (_unloadZone != UnloadZone.Rocks && _unloadZone != UnloadZone.RockDumper)) || (tCargo == TCargoType.Rocks && (_unloadZone != UnloadZone.Sand && _unloadZone != UnloadZone.SandDumper));
			if(CargoEqualsToZone){
				OnCargoVariationInZone(_prevCargo, _cargo, _unloadZone);
			}
		}
	}
}
