/*
 * Contract for receiving an array of terrain texture information on change.
 */
namespace AwesomeTechnologies.Common.Interfaces
{
    public interface ITerrainShader
    {
        void onTerrainTextureChange(TerrainTextureInfo[] terrainTextureInfo);
    }
}
