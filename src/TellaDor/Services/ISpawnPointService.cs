/*
 * Scene service that registers spawn zones, keeps a settable current spawn point, respawns, and
 * spawns by index or at an explicit position and rotation.
 */
using UnityEngine;

namespace TellaDor.Services
{
    public interface ISpawnPointService : ISceneService
    {
        SpawnPointDescriptor CurrentSpawnPoint {
            get;
            set;
        }
        void RegisterZone(SpawnZoneDescriptor zone);

        void Respawn();

        void SpawnAt(int index);

        void SpawnAt(Vector3 position, Quaternion rotation);

        SpawnPointDescriptor GetSpawnPointByIndex(int id);

        SpawnPointDescriptor GetSpawnPointDefault();

    }
}
