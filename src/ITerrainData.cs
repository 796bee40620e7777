using UnityEngine;


/// <summary>
/// Read-only terrain view. Height, normal and steepness are all sampled at the same x, y pair.
/// </summary>
public interface ITerrainData
{
    // Terrain data information.
    int heightmapHeight { get; }
    int heightmapWidth { get; }
    Vector3 size { get; }
    Vector3 terrainPosition { get; }

    // Alphamap data.
    int alphamapLayers { get; }
    int alphamapWidth { get; }
    int alphamapHeight { get; }
    float alphamapCellWidth { get; }
    float alphamapCellHeight { get; }

    float GetInterpolatedHeight(float x, float y); // Terrain height.
    Vector3 GetInterpolatedNormal(float x, float y); // Normal corresponding with the given position.
    float GetSteepness(float x, float y); // Terrain slope.
}
