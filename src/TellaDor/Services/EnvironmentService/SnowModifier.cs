/*
 * Configures the snow modifier: it reports its type, asset folder, default intensity, event id and
 * localization key, and holds a serialized list of Sets, one per intensity level, with the visual,
 * particle and driving-rule values that level uses. The constructor seeds the list when it is
 * null, tagging each new entry with its TIntensity, so every level has an entry before any values
 * are edited. Sets only stores data; its getters expose the values to whichever code applies the
 * modifier, and only its intensity, logic object and needed-modifier list can be replaced.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services.Infraction;


namespace TellaDor.Services.EnvironmentService
{
    public class SnowModifier : ModifierEnvironment
    {
        [SerializeField] List<Sets> _sets;
        /// <summary>
        /// Sets _modifierType to SNOW, which ModifierType returns, and builds the default list of
        /// per-intensity entries.
        /// </summary>
        private SnowModifier()
        {
            _modifierType = TModifiers.SNOW;
            if(_sets == null)
            {
                // Enum.GetValues returns every declared TIntensity value, so the list ends up with
                // one Sets per value in that array's order, each with Intensity overwritten from
                // its MODERATE default.
                var TIntensities = (TIntensity[])Enum.GetValues(typeof(TIntensity));
                _sets = new List<Sets>();
                for(int i = 0; i < TIntensities.Length; i++)
                {
                    Sets _newSet = new Sets();
                    _newSet.Intensity = TIntensities[i];
                    _sets.Add(_newSet);
                }
            }
        }

        #region VARIABLES

        /// <summary>
        /// The setter replaces the whole list, so after it some intensities may have no entry or
        /// several.
        /// </summary>
        public List<Sets> SetsModifier {
            get { return _sets; }
            set { _sets = value; }
        }

        public override string Folder {
            get { return ModifierPaths.Snow; }
        }
        /// <summary>
        /// Returns the value stored by the constructor rather than a constant.
        /// </summary>
        public override TModifiers ModifierType {
            get { return _modifierType; }
        }
        /// <summary>
        /// Snow reports LOW as its default intensity, where the wind modifier reports NONE.
        /// </summary>
        public override TIntensity DefaultIntensity {
            get { return TIntensity.LOW; }
        }
        public override int EventID {
            get { return 4; }
        }



        public override string LocalizationKey {
            get { return "menu_pi_snow"; }
        }

        #endregion

        #region CLASES

        [Serializable]
        public class Sets
        {
            /// <summary>
            /// Entries built by the SnowModifier constructor get this replaced; entries created
            /// elsewhere keep MODERATE.
            /// </summary>
            [SerializeField] TIntensity _intensity = TIntensity.MODERATE;
            [Range(0f, 1f),Tooltip("Intensidad de suelo mojado de 0 a 1")]
            [SerializeField] float _snowIntensity;
            [Range(0f, 1f), Tooltip("Intensidad del terreno nevado de 0 a 1")]
            [SerializeField] float _winterIntensity;
            [Range(0f, 1f), SerializeField] float _snowConeIntensity;
            [Range(0f, 1f), SerializeField] float _snowGlassIntensity;
            [Range(0f, 1f), SerializeField] float _covering;
            [Range(0f, 1f), SerializeField] float _coveringDensity;
            [SerializeField] Color _coveringColor;
            [Range(0f, 1f), SerializeField] float _specularCoveringIntensity;
            [SerializeField, Range(0f, 1f)] float _glossCoveringIntensity;
            /// <summary>
            /// Far and near layers each have an on flag, a Vector4 and two colours; near starts on
            /// and far starts off.
            /// </summary>
            [SerializeField] bool _activateFar;
            [SerializeField] Vector4 _speedXYScaleZWF;
            [SerializeField] Color _opacity0F;
            [SerializeField] Color _opacity1F;
            [SerializeField] bool _activateNear = true;
            [SerializeField] Vector4 _speedXYScaleZW;
            [SerializeField] Color _opacity0;
            [SerializeField] Color _opacity1;
            [Range(0f, 1f), SerializeField] float _staticRainIntensity;
            [Range(0f, 1f), SerializeField] float _rainRefractionIntensity;

            [SerializeField] Vector2 _burstParticles;
            /// <summary>
            /// Unlike the other sliders, this one allows negative values, from -1 to 1.
            /// </summary>
            [Range(-1f, 1f), SerializeField] float _startSpeedParticles;

            /// <summary>
            /// These three flags have no setters; code reads them through CautiousDriving,
            /// BadWeather and WipersRequired.
            /// </summary>
            [SerializeField, Tooltip("Define si en esta configuracion deben activarse las infracciones de conduccion imprudente")]
            bool _cautiousDriving;
            [Tooltip("Define si esta configuracion se considera meteorologia adversa"), SerializeField]
            bool _badWeather;
            [Tooltip("Define si en esta configuracion el usuario debe activar los limpiarparabrisas"), SerializeField]
            bool _wipersRequired;

            /// <summary>
            /// Unlike most fields here, this and the next field have public setters, so the logic
            /// object and the required modifiers can be swapped from code.
            /// </summary>
            [SerializeField] protected LogicsModifier _logicsProperty;

            /// <summary>
            /// Starts as an empty list rather than null for entries built in code.
            /// </summary>
            [SerializeField] protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();



            #region GET/SET

            public LogicsModifier LogicsProperty
            {
                get { return _logicsProperty; }
                set { _logicsProperty = value; }
            }

            public float StartSpeedParticles { get { return _startSpeedParticles; } }

            public List<ModifierEnvironment> ModifiersNeeded {
                get { return _modifiersNeeded; }
                set { _modifiersNeeded = value; }
            }
            public TIntensity Intensity {
                get { return _intensity; }
                set { _intensity = value; }
            }
            public float SnowIntensity {
                get { return _snowIntensity; }
            }
            public float SnowConeIntensity {
                get { return _snowConeIntensity; }
            }

            public float SnowGlassIntensity {
                get { return _snowGlassIntensity; }
            }
            public float Covering
            {
                get { return _covering; }
            }
            public float CoveringDensity
            {
                get { return _coveringDensity; }
            }
            public Color CoveringColor
            {
                get { return _coveringColor; }
            }
            public float SpecularCoveringIntensity
            {
                get { return _specularCoveringIntensity; }
            }
            public float GlossCoveringIntensity
            {
                get { return _glossCoveringIntensity; }
            }

            public bool ActivateFar {
                get { return _activateFar; }
            }
            /// <summary>
            /// The getter names use different casing from the fields they return, for example
            /// SpeedXyScaleZwF for _speedXYScaleZWF.
            /// </summary>
            public Vector4 SpeedXyScaleZwF {
                get { return _speedXYScaleZWF; }
            }
            public Color Opacity0F {
                get { return _opacity0F; }
            }
            public Color Opacity1F {
                get { return _opacity1F; }
            }

            public bool ActivateNear {
                get { return _activateNear; }
            }
            public Vector4 SpeedXyScaleZw {
                get { return _speedXYScaleZW; }
            }
            public Color Opacity0 {
                get { return _opacity0; }
            }
            public Color Opacity1 {
                get { return _opacity1; }
            }

           
            public float StaticRainIntensity {
                get { return _staticRainIntensity; }
            }
            public float RainRefractionIntensity {
                get { return _rainRefractionIntensity; }
            }

            public bool BadWeather
            {
                get { return _badWeather; }
            }

            public bool CautiousDriving
            {
                get { return _cautiousDriving; }
            }

            public bool WipersRequired {
                get { return _wipersRequired; }
            }
            public Vector2 BurstParticles
            {
                get { return _burstParticles; }
            }

            public float WinterIntensity
            {
                get { return _winterIntensity; }
            }

            #endregion
        }

    }

    #endregion
}
