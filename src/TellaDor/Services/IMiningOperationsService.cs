/*
 * Scene service for mining helpers: the deformable mesh, cargo managers, cargo dumper spawning by
 * lane index, and notices when a mesh tile is modified.
 */
namespace TellaDor.Services
{
    public interface IMiningOperationsService : ISceneService
    {
        DeformableMeshController GetDeformableMeshController();
        ISceneryCargoManager GetCargoManager();
        CargoDumperSpawnerManager GetCargoDumperSpawnerManager();
        TSTrafficAI SpawnCargoDumper(int laneindex);
        void NotifyMeshTileModified(int zoneid, int tileindex);
    }
}
