/*
 * Holds the settings for building a billboard atlas from a prefab and saving it.
 * GenerateBillboardAtlas only clears billboardTexture when ObjectPrefab is null. SaveTextures
 * passes both textures to SaveTexture and then calls RefreshAssets. AverageColorFromTexture
 * averages a texture's non-white pixels.
 */
using UnityEngine;

namespace AwesomeTechnologies
{
    public class BillboardTester : MonoBehaviour
    {
        public Texture2D billboardTexture;
        public Texture2D billboardNormalTexture;
        public GameObject ObjectPrefab;

        public Shader DiffuseShader;
        public Shader NormalShader;

        public Material minPostfilter;

        public int gridSize = 4;
        public int inRow = 8;
        public int inCol = 8;

        public int size = 512;
        public int frameSize = 256;
        public string fileName = "billboard";

        public void GenerateBillboardAtlas()
        {
            if (ObjectPrefab == null)
            {
                billboardTexture = null;
                return;
            }
        }

        Color AverageColorFromTexture(Texture2D tex)
        {
            Color32[] texColors = tex.GetPixels32();
            int total = texColors.Length;
            float r = 0;
            float g = 0;
            float b = 0;
            int count = 0;
            for (int i = 0; i < total; i++)
            {
                // Pure white pixels are left out of both the sums and the count.
                if (texColors[i].r != 255 || texColors[i].g != 255 || texColors[i].b != 255)
                {
                    r += texColors[i].r;
                    g += texColors[i].g;
                    b += texColors[i].b;
                    count++;
                }
            }

            // Each channel is averaged over the counted pixels only, and alpha is set to 0. For
            // example, (10,20,30), (30,40,50) and one white pixel give (20,30,40,0).
            return new Color32((byte) (r/count), (byte) (g/count), (byte) (b/count), 0);
        }

        public void SaveTextures()
        {
            SaveTexture(billboardTexture, fileName);
            // The normal map is saved under the same name with "_n" appended, so the default name
            // gives "billboard_n".
            SaveTexture(billboardNormalTexture, fileName + "_n");
            RefreshAssets();
        }

        void SaveTexture(Texture2D tex, string name)
        {
        }

        void RefreshAssets()
        {
        }
    }
}
