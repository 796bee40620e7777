using UnityEngine;
using System.Collections;

/// <summary>
/// Reads the camera depth back to the CPU at intervals and emits splash particles at random pixels,
/// placed at the depth found there.
/// </summary>
[ExecuteInEditMode]
public class RainDepthCamera : MonoBehaviour
{
    #region Object Properties & Variables
        /* Variables referentes al comportamiento de las particulas como puede ser su densidad o su salida por medio de un spray de particulas */

            [RangeAttribute(1.0f, 10.0f)]
            public float RandomSize = 1.0f;
            /// <summary>
            /// Number of depth samples per frame. Each sample that lands on geometry emits one
            /// splash.
            /// </summary>
            public int m_DensityParticles = 10;
            [RangeAttribute(0.0f, 10.0f)]
            public float m_SparkResolution = 10.0f;
            [RangeAttribute(0.0f, 1.0f)]
            public float m_SmokePufsRange = 0.75f;
            public int m_SmokePufDensity = 2;
            [RangeAttribute(1.0f, 10.0f)]
            public float SmokeRandomSize = 1.0f;

        /// <summary>
        /// When false, ReadTexture only sets the active render texture and m_Texture keeps its last
        /// contents.
        /// </summary>
        public bool ReadPixelsDelayed = true;
        /// <summary>
        /// Seconds between depth readbacks. ReadPixels stalls the pipeline, so it is not done every
        /// frame.
        /// </summary>
        public float WaitSecondsTR = 1.0f;

        //La textura es utilizada para compara los datos en profundidad de la camara y hacer el manejo de las particulas
        public Texture2D m_Texture;

        /// <summary>
        /// When false, Update keeps sampling the colour array it copied last time.
        /// </summary>
        public bool getColors = true;                                       //Obtiene o no los colores de los pixeles dela textura
        public RenderTexture m_RTexture;
        public ParticleSystem m_Splash_PSystem;
        public ParticleSystem m_SmokePufs_PSystem;
        public bool m_DebugMode = false;
        public Transform m_FollowObject;
        public Vector3 Offset;
        public Color RandomColor1;
        public Color RandomColor2;
        public float m_saturate = 1.0f;
        public bool DebugRain = false;

        /* Variables */
            /*Shader & Material para la combinacion de la escena en tiempo real con las particulas de lluvia*/
            protected RenderTextureFormat m_RTFormat = RenderTextureFormat.ARGBHalf;
            protected Material m_Material;
            protected Shader m_Shader;
            protected Camera m_Camera;
            protected Camera m_RWSCamera;
            protected Shader m_ShaderDepthNormal;

            private Color32[] colores;                                          //Array que contendra los colores de la imagen Render Texture

            private RenderTexture _OldRT;                                       //RenderTexture Antiguo
            private int texture_Heigth;                                       //Altura de la Render Texture
            private int texture_Width;                                       //Ancho de la Render Texture

            //Variables de acceso directo
            private static float divide255 = 1f / 255f;                       //Es la division de 1/255 para los colores
            /// <summary>
            /// Set by the coroutine and cleared in OnPostRender, so each interval yields one
            /// readback.
            /// </summary>
            private bool _postrenderRead;
    #endregion

    #region Public properties

    /// <summary>
    /// Created on first use and hidden from the scene and from saving, so OnDestroy has to destroy
    /// it explicitly.
    /// </summary>
    public Material Material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material(ShaderRain);
                m_Material.hideFlags = HideFlags.HideAndDontSave;
            }

            return m_Material;
        }
    }

    public Shader ShaderRain
    {
        get
        {
            if (m_Shader == null)
            {
                m_Shader = Shader.Find("Hidden/JALTALOR/DepthRain");
            }

            return m_Shader;
        }
    }

    public Shader ShaderDepthNormal
    {
        get
        {
            if (m_ShaderDepthNormal == null)
            {
                m_ShaderDepthNormal = Shader.Find("Hidden/JALTALOR/ShaderRain");
            }
            return m_ShaderDepthNormal;
        }
    }
    #endregion
    
    #region Private Methods

    //Metodo para el inicio de la clase
    void Start()
    {
        //Checks to see if this platform support this kind of treatment
        if (!SystemInfo.supportsImageEffects)
        {
            // Any failed capability check disables the component before the readback coroutine
            // starts.
            Debug.LogWarning("RainDepth: Image Effects are not supported on this platform.");
            enabled = false;
            return;
        }

        //Checks to see if this platform support this kind of treatment
        if (SystemInfo.supportsRenderTextures)
        {
            // Prefers ARGBHalf and falls back to RFloat; with neither, the effect turns itself
            // off.
            if (!SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf))
            {
                if (!SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.RFloat))
                {
                    Debug.LogWarning("RainDepth: RFloat && Depth RenderTextures are not supported on this platform.");
                    enabled = false;
                    return;
                }

                m_RTFormat = RenderTextureFormat.RFloat;
            }

        }
        else
        {
            Debug.LogWarning("RainDepth: RenderTextures are not supported on this platform.");
            enabled = false;
            return;
        }
        
        // A shader that cannot be found or is unsupported disables the effect.
        if (ShaderRain != null)
        {
            if (!ShaderRain.isSupported)
            {
                Debug.LogWarning("Unsupported shader (ShaderRain).");
                enabled = false;
                return;
            }
        }
        else
        {
            Debug.LogWarning("Shader not found (ShaderRain).");
            enabled = false;
            return;
        }

        if (ShaderDepthNormal != null)
        {
            if (!ShaderDepthNormal.isSupported)
            {
                Debug.LogWarning("Unsupported shader (DepthNormal).");
                enabled = false;
                return;
            }
        }


        // Started by name, so only StopCoroutine with the same string or StopAllCoroutines can
        // stop it.
        StartCoroutine("ReadPixelsAfter");
    }

    private void OnEnable()
    {
            // Depth texture mode is required so the rain shader passes can sample the camera
            // depth.
            m_Camera = GetComponent<Camera>();

            m_Camera.depthTextureMode |= DepthTextureMode.Depth;

        /*Creamos una textura en CPU que se le aplicaran los colores de la imagen recibida en la GPU y necesitamos su altura y ancho*/
        //Textura de dimensiones = m_RTexture; Sin mipMaps; en ARGB32; Sin filtros
        m_Texture = new Texture2D(m_RTexture.width, m_RTexture.height, TextureFormat.ARGB32, false, true);
        m_Texture.filterMode = FilterMode.Point;
        // The sizes are cached here because Update uses them for every random sample.
        texture_Heigth = m_Texture.height;
        texture_Width = m_Texture.width;
    }

    private void OnDestroy()
    {
        if (m_Material != null)
        {
            DestroyImmediate(m_Material);
        }

        if (m_RWSCamera != null)
        {
            DestroyImmediate(m_RWSCamera.gameObject);
        }

        DestroyImmediate(m_Texture);
    }

    private void OnPreRender()
    {

    }

    [ImageEffectOpaque]
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {   
        // Both branches run pass 0 on the buffer and then pass 1 from the source. The debug branch
        // shows that buffer directly, while the normal branch composites it with pass 2.
        if (DebugRain)
        {
            RenderTexture buffer1 = RenderTexture.GetTemporary(source.width, source.height);

            Graphics.Blit(buffer1, buffer1, Material, 0);
            RenderTexture.active = buffer1;
            Graphics.Blit(source, buffer1, Material, 1);
            Graphics.Blit(buffer1, destination);
            RenderTexture.ReleaseTemporary(buffer1);
        }
        else
        {
            RenderTexture buffer1 = RenderTexture.GetTemporary(source.width, source.height);

            Graphics.Blit(buffer1, buffer1, Material, 0);

            Graphics.Blit(source, buffer1, Material, 1);

            // Pass 2 reads the rain buffer through _RainTex, so the buffer must stay alive until
            // that blit is done.
            Material.SetTexture("_RainTex", buffer1);
            Graphics.Blit(source, destination, Material, 2);

            RenderTexture.ReleaseTemporary(buffer1);
        }
    }

    private void OnPostRender()
    {
         // The readback happens after rendering so that the render texture holds this frame's
         // result.
         if (_postrenderRead)
        {
            ReadTexture();
		   _postrenderRead = false;
        }
    }

    private IEnumerator ReadPixelsAfter()
    {
         // Loops for as long as the component lives, raising the read flag every WaitSecondsTR
         // seconds.
         while (true)
        {
			 _OldRT = m_RTexture;
            yield return new WaitForSeconds(WaitSecondsTR);
			_postrenderRead = true;
        }
    }
        /// <summary>
        /// Read the Render Texture
        /// </summary>
        private void ReadTexture()
        {
                // ReadPixels copies from the active render texture, so it has to be set before the
                // read.
                RenderTexture.active = _OldRT; //Guardamos el estado de la RenderTexture
                                       //Si queremos leer el anterior frame.
            if (ReadPixelsDelayed) //Si queremos leer la Render Texture inmediatamente, lo cargamos en una textura
            { 
                    //la siguiente linea de codigo indica que le asignamos a la textura 2D que se creo los colores que se capturaron en la Render Texture
                    m_Texture.ReadPixels(new Rect(0, 0, m_RTexture.width, m_RTexture.height), 0, 0);
                    m_Texture.Apply(false, false);
            }
        }

    private void Update()
    {
        //Si podemos capturar los colores de los pixeles, almacenamos los colores en un array que se usara en la captura de colores de la rain depth texture
        if (getColors || colores == null) {
            // Depends on OnEnable having created m_Texture. GetPixels32 allocates a new array each
            // call.
            colores = m_Texture.GetPixels32();
        }

        float range_near = m_Camera.nearClipPlane;
        float range_far = m_Camera.farClipPlane;
        float range = range_far - range_near;
        //Instanciar y emitir particulas de lluvia en puntos aleatorios de la textura de profundidad
        for (int i = 0; i < m_DensityParticles; i++)
        {
                    //Tomar un punto al azar de la textura de profundidad
                        int _x = Random.Range(0, texture_Width);
                        int _y = Random.Range(0, texture_Heigth);

                    //Recoletar informacion en profundidad
                        float _d = colores[_y * texture_Width + _x].r * divide255;

                    //preguntamos si esta en el rango de imagen o si es 1 que no esta en rango
                        if ( _d < 1)
                        {
                            /*Toda la intensidad del color (r) significa o retrata toda la distancia; por lo tanto tenemos que dividirlo entre
                            la distancia lejana de la camara para obtener la fractura del valor */
                                
                                //Dependiendo de el valor decimal de la variable aletoria, tomamos una opcion, indicamos el color de la particula
                                Color _c = RandomColor1;
                                // The same random value picks the colour and scales the size, so
                                // RandomColor2 particles are always the larger half.
                                float _r = Random.Range(0.0f, 1.0f);
                                if (_r >= 0.5f)
                                {
                                    _c = RandomColor2;
                                }
                                //Multiplicamos la variable de tamaño de la particula con el tamaño dado, eso emitira en un rango de tamaños aleatorios de particulas
                                float _size = m_Splash_PSystem.startSize * _r / RandomSize;

                                //Variable que contiene la convertion de coordenadas de pantalla a coordenacas del juego
                                Vector3 _position = m_Camera.ScreenToWorldPoint(new Vector3(_x, _y, ((_d * m_Camera.farClipPlane) - (_size * 0.5f))));

                                //Generamos la particula de lluvia
                                m_Splash_PSystem.Emit(_position, m_Splash_PSystem.startSpeed * Vector3.up, _size, m_Splash_PSystem.startLifetime, _c);

                                //Si debug esta activado mostrar una linea donde cae la particula de lluvia
                                    if (m_DebugMode)
                                    {
                                        Debug.DrawLine(_position, _position + Vector3.up, Color.blue, 1.0f);
                                    }
                        }
        }
        // Moved after emitting, so the particles of this frame use the previous camera position.
        if(m_FollowObject != null)
        this.transform.position = m_FollowObject.position + Offset;
    }
    #endregion
}
