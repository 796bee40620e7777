/*
 * Describes the degraded-asphalt modifier as data: a road-wear intensity and a group of covering
 * values (amount, density, color, specular and gloss). Each float is bounded to 0–1 in the
 * Inspector, and all of them are read-only through properties. The constructor tags each instance
 * with DEGRADED_ASPHALT, and the overrides return NONE as the default intensity, a fixed folder,
 * event id 0 and a localization key. The covering values share their names with the _Covering,
 * _CoveringDensity, _CoveringColor, _SpecularCoveringIntensity and _GlossCoveringIntensity shader
 * globals that SnowManager writes.
 */
using TellaDor.Services.Infraction;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Clase de asfalto degradado
    /// </summary>
    public class DegradedAsphaltModifier : ModifierEnvironment
    {
        #region Fields

        [SerializeField]
        [Range(0.0f, 1.0f)]
        [Tooltip("Intensidad de suelo AsphaltEnvironment de 0 a 1")]
        private float _degradedAsphaltIntensity;
        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float _covering;
        [SerializeField]
        [Range(0.0f, 1.0f)]
        private float _coveringDensity;
        /// <summary>
        /// The only covering setting without a Range attribute. A new instance starts with every
        /// channel at 0, alpha included.
        /// </summary>
        [SerializeField]
        private Color _coveringColor;
        [SerializeField]
        [Range(0.0f, 1.0f)]
        private float _specularCoveringIntensity;
        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float _glossCoveringIntensity;
        /// <summary>
        /// Unlike the intensity and covering values, which have no setters, this can be replaced
        /// through LogicsProperty.
        /// </summary>
        [SerializeField]
        protected LogicsModifier _logicsProperty;
        /// <summary>
        /// Starts as an empty list. ModifiersNeeded returns this same list, so changes made by
        /// callers show up here.
        /// </summary>
        [SerializeField]  
        protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Public, unlike the ambient and artificial-light constructors, so any code can create an
        /// instance. It only sets the modifier type.
        /// </summary>
        public DegradedAsphaltModifier()
        {
            _modifierType = TModifiers.DEGRADED_ASPHALT;            
        }

        #endregion Constructors

        #region Properties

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

        public float DegradedAsphaltIntensity
        {
            get
            {
                return _degradedAsphaltIntensity;
            }
        }

        public float Covering
        {
            get
            {
                return _covering;
            }
        }

        public float CoveringDensity
        {
            get
            {
                return _coveringDensity;
            }
        }

        public Color CoveringColor
        {
            get
            {
                return _coveringColor;
            }
        }

        public float SpecularCoveringIntensity
        {
            get
            {
                return _specularCoveringIntensity;
            }
        }

        public float GlossCoveringIntensity
        {
            get
            {
                return _glossCoveringIntensity;
            }
        }

        public override string Folder
        {
            get
            {
                return ModifierPaths.DegradedAsphalt;
            }
        }

        public override int EventID
        {
            get
            {
                return 0;
            }
        }

        public override string LocalizationKey
        {
            get
            {
                return "menu_pi_badnessasphalt";
            }
        }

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

        #endregion Properties
    }
}
