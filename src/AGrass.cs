/*
 * Each frame, in edit mode too, feeds the color texture and an area into the grass material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AGrass : MonoBehaviour
{
    public Texture colorAreas;
    public Material grassMaterial;
    public float colorAreasSize = 10.0f;

    void Update()
    {
        if (grassMaterial && colorAreas)
        {
            Vector3 p = transform.position;
            // Packs object x, area size and object z; w stays zero.
            Vector4 noiseArea = new Vector4(p.x, colorAreasSize, p.z, 0);
            grassMaterial.SetVector("_AG_ColorNoiseArea", noiseArea);
            grassMaterial.SetTexture("_AG_ColorNoiseTex", colorAreas);
        }
    }
}
