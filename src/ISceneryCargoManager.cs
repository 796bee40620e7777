/*
 * Contract that reports cargo in the vehicle and sand, rock and material unloaded on dumper,
 * ground or crusher, subscribes to unload zones and disposes of itself.
 */
using UnityEngine;



public interface ISceneryCargoManager
{
    float CargoInVehicle { get; }

    float SandUnloadedOnDumper { get; }
    float RocksUnloadedOnDumper { get; }

    float SandUnloadedOnGround { get; }
    float RocksUnloadedOnGround { get; }

    float MaterialUnloadedOnCrusher { get; }

    void SubscribeToCargoOperations(UnloadZoneContainer UZContainer);

    void UnsubscribeToCargoOperations(UnloadZoneContainer UZContainer);

    void Dispose();
}
