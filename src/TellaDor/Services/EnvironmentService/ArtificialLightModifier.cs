/*
 * Describes the artificial-lights modifier as a list of Sets entries. Each entry pairs a Material
 * with emission settings: a default-emission flag, a brightness and a color. The modifier also
 * keeps a logics reference and a list of needed modifiers. The constructor tags each instance with
 * ARTIFICIAL_LIGHTS, Folder points at the artificial-light path, and EventID and LocalizationKey
 * return 0 and an empty string.
 */
using TellaDor.Services.Infraction;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class ArtificialLightModifier : ModifierEnvironment
    {
        [SerializeField]       
        protected LogicsModifier _logicsProperty;

        /// <summary>
        /// The argument 1 is only the starting capacity. The list itself begins empty, with Count
        /// 0.
        /// </summary>
        [SerializeField]
        private List<Sets> _sets = new List<Sets>(1);
        [SerializeField]       
        protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();

        /// <summary>
        /// Private, so instances come only from inside the class or through reflection. It fixes
        /// the inherited modifier type to ARTIFICIAL_LIGHTS.
        /// </summary>
        private ArtificialLightModifier()
        {
            _modifierType = TModifiers.ARTIFICIAL_LIGHTS;

            if (_sets == null)
            {
                _sets = new List<Sets>();
            }
        }

        /// <summary>
        /// Get-only, but it returns the field's own list. Callers can add, remove or edit entries
        /// in place; they just cannot swap in a different list.
        /// </summary>
        public List<Sets> SetsModifier
        {
            get
            {
                return _sets;
            }
        }

        #region override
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
                return ModifierPaths.ArtificialLight;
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
                return string.Empty;
            }
        }
        #endregion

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

        /// <summary>
        /// Only Material can be changed through a property. The emission flag, brightness and color
        /// are read-only serialized values, and brightness has no Range attribute, so the Inspector
        /// does not bound it.
        /// </summary>
        [Serializable]
        public class Sets
        {
            [SerializeField]
            private Material _material;
            [SerializeField]
            private bool _activateDefaultEmissionLight;
            [SerializeField]
            private float _brightnessEmissionLight;
            [SerializeField]
            private Color _colorEmissionLight;

            public bool ActivateDefaultEmissionLight
            {
                get
                {
                    return _activateDefaultEmissionLight;
                }
            }

            public float BrightnessEmissionLight
            {
                get
                {
                    return _brightnessEmissionLight;
                }
            }

            public Color ColorEmissionLight
            {
                get
                {
                    return _colorEmissionLight;
                }
            }

            public Material Material
            {
                get
                {
                    return _material;
                }
                set
                {
                    _material = value;
                }
            }
        }
    }
}
