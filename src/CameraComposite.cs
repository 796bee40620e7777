/*
 * Composites the render texture held in m_WeatherEffects over the camera's image by blitting each
 * frame through a material that is created lazily from a shader found by name. ExecuteInEditMode
 * makes it run in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraComposite : MonoBehaviour
{
    public RenderTexture m_WeatherEffects;

    public Material m_Material;
    public Shader m_Shader;

    #region Accessors

    public Shader ShaderRain
    {
        get
        {
            if (m_Shader == null)
                m_Shader = Shader.Find("Shader Forge/CompositeCamera");
            return m_Shader;
        }
    }

    public Material WeatherMaterial
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material(ShaderRain);
                // HideAndDontSave keeps the generated material out of the hierarchy and out of
                // saved scenes.
                m_Material.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_Material;
        }
    }

    #endregion

    #region OnRenderImage
    
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // The texture is bound again on every frame, so replacing m_WeatherEffects takes effect on
        // the next render.
        WeatherMaterial.SetTexture("_EffectsTex", m_WeatherEffects);
   
        Graphics.Blit(source, destination, WeatherMaterial);

    }


    #endregion
}
