/*
 * Holds the ambient presets (skybox, sun light, ambient and reflection lighting, flare and bloom),
 * laid out by sky type and time of day. The constructor fills _sets as a grid with one SetsList
 * per TAmbient value, each holding one Sets entry per TDaytime value, both in the order
 * Enum.GetValues returns them. Ambient and Daytime hold the current choice, and LocalizationKey
 * joins the menu keys for both into one key. Each Sets entry carries the values for one preset,
 * plus its own logics reference and its own list of needed modifiers.
 */
using TellaDor.Services.Infraction;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{

    /// <summary>
    /// Clase de skybox, light del sol, bloom..
    /// </summary>
    [Serializable]
    public class AmbientModifier : ModifierEnvironment
    {
        #region Fields

        /// <summary>
        /// Current sky type. Together with _daytime it selects the two keys that LocalizationKey
        /// combines.
        /// </summary>
        [Tooltip("Tiempo del preset de environment")]
        [SerializeField]
        private TAmbient _ambient;

        [SerializeField]
        private TDaytime _daytime;

        [SerializeField]
        private List<SetsList> _sets;

        /// <summary>
        /// Exposed read-only through Scenary. Nothing here writes it, so it holds either serialized
        /// data or default(TScenary).
        /// </summary>
        [SerializeField] private TScenary _scenary;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Being private, it can only be called from inside this class or through reflection. _sets
        /// has no initializer, so it is null when this runs and the default grid is built. With two
        /// ambient values and four daytimes, for example, that gives two SetsList objects of four
        /// Sets each. Daytime is set on each entry and every other field keeps its default.
        /// </summary>
        private AmbientModifier()
        {
            _modifierType = TModifiers.AMBIENT;

            if (_sets == null)
            {
                // Outer index i matches the i-th value Enum.GetValues returns. If the enum values
                // are 0, 1, 2 and so on, that index equals the value cast to int.
                TAmbient[] ambients = (TAmbient[])System.Enum.GetValues(typeof(TAmbient));               
                _sets = new List<SetsList>();

                for (int i = 0; i < ambients.Length; i++)
                {
                    // Fetched again for each ambient. Every SetsList gets its own new Sets
                    // objects, so no entry is shared between ambients.
                    TDaytime[] daytimes = (TDaytime[])System.Enum.GetValues(typeof(TDaytime));
                    SetsList set = new SetsList();

                    for (int j = 0; j < daytimes.Length; j++)
                    {
                        Sets ajuste = new Sets();
                        ajuste.Daytime = daytimes[j];
                        set.Sets.Add(ajuste);
                    }

                    _sets.Add(set);
                }
            }
        }

        #endregion Constructors

        #region Properties

        public TAmbient Ambient
        {
            get
            {
                return _ambient;
            }
            set
            {
                _ambient = value;
            }
        }

        public TDaytime Daytime
        {
            get
            {
                return _daytime;
            }
            set
            {
                _daytime = value;
            }
        }

        public TScenary Scenary
        {
            get
            {
                return _scenary;
            }
        }

        /// <summary>
        /// The setter replaces the whole grid. A list assigned here need not follow the
        /// ambient-by-daytime shape that the constructor builds.
        /// </summary>
        public List<SetsList> SetsModifier
        {
            get
            {
                return _sets;
            }
            set
            {
                _sets = value;
            }
        }

        public override TModifiers ModifierType
        {
            get
            {
                return _modifierType;
            }
        }

        public override TIntensity DefaultIntensity
        {
            get
            {
                return TIntensity.NONE;
            }
        }

        public override string Folder
        {
            get
            {
                return ModifierPaths.Ambient;
            }
        }

        public override int EventID
        {
            get
            {
                return 3;
            }
        }

        public override string LocalizationKey
        {
            get
            {
                // Both keys start null, so an enum value no case matches leaves its key null.
                // string.Format writes null as empty text: an unmatched sky with DUSK gives
                // "menu_day_time_dusk_".
                string skyType = null;
                string daytimeType = null;

                switch (Ambient)
                {
                    case TAmbient.SUNNY:
                        skyType = "menu_sunny";
                        break;
                    case TAmbient.CLOUDY:
                        skyType = "menu_cloudy";
                        break;                   
                }

                switch (Daytime)
                {
                    case TDaytime.DAWN:
                        daytimeType = "menu_day_time_dawn";
                        break;
                    case TDaytime.DAY:
                        daytimeType = "menu_day_time_day";
                        break;
                    case TDaytime.DUSK:
                        daytimeType = "menu_day_time_dusk";
                        break;
                    case TDaytime.NIGHT:
                        daytimeType = "menu_day_time_night";
                        break;
                }

                // The daytime key comes first. For example, CLOUDY at NIGHT yields
                // "menu_day_time_night_menu_cloudy".
                return string.Format("{0}_{1}", daytimeType, skyType);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Drops the reference to the preset grid. After this, SetsModifier returns null until a
        /// new list is assigned through its setter.
        /// </summary>
        void OnDestroy()
        {
            _sets = null;
        }

        #endregion Methods

        #region Internal classes

        /// <summary>
        /// Wraps one row of the grid (the Sets entries for one ambient) as a serializable class.
        /// The inner list starts empty, and the Sets property can replace it.
        /// </summary>
        [Serializable]
        public class SetsList
        {
            [SerializeField]
            private List<Sets> _sets = new List<Sets>();

            public SetsList()
            {
            }

            public List<Sets> Sets
            {
                get
                {
                    return _sets;
                }
                set { _sets = value; }
            }

        }

        /// <summary>
        /// Settings for one preset at a single time of day. Only Daytime, SkyboxMaterial, SunLight,
        /// LogicsProperty and ModifiersNeeded can be set through properties. Every other value is
        /// read-only here and comes from serialized data.
        /// </summary>
        [Serializable]
        public class Sets
        {
            [Tooltip("Momento del dia del preset de environment")]
            [SerializeField]
            private TDaytime _daytime;

            [Tooltip("Material para el skybox utilizado en el preset")]
            [SerializeField]
            private Material _skyboxMaterial;

            [Tooltip("Color del skybox utilizado en el preset")]
            [SerializeField]
            private Color _tintColor;

            /// <summary>
            /// The Range attribute only bounds the Inspector slider to 0–8. Values that reach the
            /// field by other means are not clamped.
            /// </summary>
            [Tooltip("Exposición del skybox utilizado en el preset")]
            [Range(0.0f, 8.0f)]
            [SerializeField]
            private float _exposure;

            /// <summary>
            /// Sky rotation in degrees, bounded to 0–360 only on the Inspector slider.
            /// </summary>
            [Tooltip("Rotación del skybox utilizado en el preset")]
            [Range(0.0f, 360.0f)]
            [SerializeField]
            private float _rotationSky;

            [Tooltip("Cubemap del skybox utilizado en el preset")]
            [SerializeField]
            private Cubemap _cubemapSky;

            [Tooltip("Intensidad de luz ambiente de 0 a 8")]
            [Range(0f, 8f)]
            [SerializeField]
            private float _ambientIntensity;

            [Tooltip("Intensidad de la reflexión de 0 a 1")]
            [Range(0f, 1f)]
            [SerializeField]
            private float _reflectionIntensity;

            /// <summary>
            /// Integer slider from 1 to 5. A newly created entry still holds 0, which is below that
            /// range until it is edited.
            /// </summary>
            [Tooltip("Rebotes de reflexión de 1 a 5")]
            [Range(1, 5)]
            [SerializeField]
            private int _reflectionBounces;

            [Tooltip("Light del sol")]
            [SerializeField]
            private Light _sunLight;

            [Tooltip("Rotacion del sol")]
            [SerializeField]
            private Vector3 _rotationLight;

            [Tooltip("Color del sol")]
            [SerializeField]
            private Color _colorSun;

            [Tooltip("Intensidad del sol de 0 a 8")]
            [Range(0.0f, 8.0f)]
            [SerializeField]
            private float _intensitySun;

            /// <summary>
            /// Unlike the neighbouring sun values, this int has no Range attribute, so the
            /// Inspector does not bound it.
            /// </summary>
            [Tooltip("Rebotes de luz del sol de 0 a 8")]
            [SerializeField]
            private int _bounceIntensitySun;

            [Tooltip("Rebotes de luz del sol de 0 a 8")]
            [SerializeField]
            private Texture2D _cookie;

            [Tooltip("Textura de Flare")]
            [SerializeField]
            private Flare _flare;

            [Tooltip("Brillo del Flare")]
            [Range(0.0f, 10.0f)]
            [SerializeField]
            private float _flareBrightness;

            [Tooltip("Color del Flare")]
            [SerializeField]
            private Color _flareColor;

            [Tooltip("Calidad de sombras")]
            [SerializeField]
            private LightShadows _shadows;

            [Tooltip("Activa la propiedad de los shaders de autoiluminado")]
            [Range(0, 1)]
            [SerializeField]
            private float _artificialLight;

            /// <summary>
            /// BloomActive is a separate flag, so the threshold, intensity, soft knee, radius and
            /// anti-flicker values below keep their values even while it is false.
            /// </summary>
            [Tooltip("Is Bloom Active")]
            [SerializeField]
            private bool _bloomActive;

            [Tooltip("Bloom Threshold")]
            [Range(0, 1.5f)]
            [SerializeField]
            private float _bloomThreshold;

            [Tooltip("Bloom Threshold Linear")]
            [Range(0, 1.5f)]
            [SerializeField]
            private float _bloomThresholdLinear;

            [Tooltip("Bloom Intensity")]
            [Range(0f, 2.5f)]
            [SerializeField]
            private float _bloomIntensity;

            [Tooltip("Bloom SoftKnee")]
            [Range(0, 1)]
            [SerializeField]
            private float _bloomSoftKnee;

            [Tooltip("Bloom Radius")]
            [Range(1f, 7f)]
            [SerializeField]
            private float _bloomRadius;

            [Tooltip("Bloom Anti Flicker")]
            [SerializeField]
            private bool _bloomAntiFlicker;

            /// <summary>
            /// Each preset has its own logics reference, separate from those of other presets and
            /// from the modifier itself.
            /// </summary>
            [SerializeField]        
            protected LogicsModifier _logicsProperty;
            /// <summary>
            /// Starts empty, so a preset with nothing configured yields an empty list, not null.
            /// The setter can replace it with any list.
            /// </summary>
            [SerializeField]       
            protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();

            #region Properties

            public LogicsModifier LogicsProperty
            {
                get
                {
                    return _logicsProperty;
                }
                set
                {
                    _logicsProperty = value;
                }
            }

            public List<ModifierEnvironment> ModifiersNeeded
            {
                get
                {
                    return _modifiersNeeded;
                }
                set
                {
                    _modifiersNeeded = value;
                }
            }

            public TDaytime Daytime
            {
                get
                {
                    return _daytime;
                }
                set
                {
                    _daytime = value;
                }
            }

            /// <summary>
            /// Settable, so a material can be assigned at run time. OnDestroy below clears it
            /// again.
            /// </summary>
            public Material SkyboxMaterial
            {
                get
                {
                    return _skyboxMaterial;
                }
                set
                {
                    _skyboxMaterial = value;
                }
            }

            public float Exposure
            {
                get
                {
                    return _exposure;
                }
            }

            public Color TintColor
            {
                get
                {
                    return _tintColor;
                }
            }

            public float RotationSky
            {
                get
                {
                    return _rotationSky;
                }
            }

            public Cubemap CubemapSky
            {
                get
                {
                    return _cubemapSky;
                }
            }

            public float AmbientIntensity
            {
                get
                {
                    return _ambientIntensity;
                }
            }

            public float ReflectionIntensity
            {
                get
                {
                    return _reflectionIntensity;
                }
            }

            public int ReflectionBounces
            {
                get
                {
                    return _reflectionBounces;
                }
            }

            /// <summary>
            /// One of the few settable values here, so a Light can be attached to a preset at run
            /// time.
            /// </summary>
            public Light SunLight
            {
                set
                {
                    _sunLight = value;
                }
                get
                {
                    return _sunLight;
                }
            }

            public Vector3 RotationLight
            {
                get
                {
                    return _rotationLight;
                }
            }

            public Color ColorSun
            {
                get
                {
                    return _colorSun;
                }
            }

            public float IntensitySun
            {
                get
                {
                    return _intensitySun;
                }
            }

            public int BounceIntensitySun
            {
                get
                {
                    return _bounceIntensitySun;
                }
            }

            public Texture2D Cookie
            {
                get
                {
                    return _cookie;
                }
            }

            public Flare Flare
            {
                get
                {
                    return _flare;
                }
            }

            public float FlareBrightness
            {
                get
                {
                    return _flareBrightness;
                }
            }

            public Color FlareColor
            {
                get
                {
                    return _flareColor;
                }
            }

            public LightShadows Shadows
            {
                get
                {
                    return _shadows;
                }
            }

            public bool BloomActive
            {
                get
                {
                    return _bloomActive;
                }
            }

            public float BloomThreshold
            {
                get
                {
                    return _bloomThreshold;
                }
            }

            public float BloomThresholdLinear
            {
                get
                {
                    return _bloomThresholdLinear;
                }
            }

            public float BloomIntensity
            {
                get
                {
                    return _bloomIntensity;
                }
            }

            public float BloomSoftKnee
            {
                get
                {
                    return _bloomSoftKnee;
                }
            }

            public float BloomRadius
            {
                get
                {
                    return _bloomRadius;
                }
            }

            public bool BloomAntiFlicker
            {
                get
                {
                    return _bloomAntiFlicker;
                }
            }

            public float ArtificialLight
            {
                get
                {
                    return _artificialLight;
                }
            }
            #endregion Properties

            #region Methods

            /// <summary>
            /// Clears only the cubemap and skybox material references. The sun light, cookie,
            /// flare, logics reference and needed-modifier list are left in place.
            /// </summary>
            void OnDestroy()
            {
                _cubemapSky = null;
                _skyboxMaterial = null;
            }

            #endregion Methods
        }
        #endregion Internal classes
    }
}
