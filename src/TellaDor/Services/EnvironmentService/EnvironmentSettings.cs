using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// The presets of an environment (the service's defaults, or a scene's own presets that replace
    /// them), which modifiers each weather, daytime or road modifier name applies, the modifiers
    /// that a second request switches off, and the modifiers each one reverts before it applies.
    /// FillDictionary must run before the presets are looked up.
    /// </summary>
    public class EnvironmentSettings : MonoBehaviour
    {
        #region Internal classes

        /// <summary>
        /// The modifiers applied, in order, for a name such as "RAINY", "FOG" or "WIND".
        /// </summary>
        [Serializable]
        public class ModifiersType
        {
            [SerializeField]
            private string _type;
            [SerializeField]
            private List<TModifiers> _modifiers = new List<TModifiers>();

            public string Type { get { return _type; } }

            public List<TModifiers> Modifiers { get { return _modifiers; } }
        }

        /// <summary>
        /// The modifiers reverted before the given one is applied.
        /// </summary>
        [Serializable]
        public class IncompatibleModifiers
        {
            [SerializeField]
            private TModifiers _modifier;
            [SerializeField]
            private List<TModifiers> _incompatibles = new List<TModifiers>();

            public TModifiers Modifier { get { return _modifier; } }

            public List<TModifiers> Incompatibles { get { return _incompatibles; } }
        }

        #endregion Internal classes

        #region Fields

        [SerializeField]
        private List<ModifierEnvironment> _modifiersEnvironment = new List<ModifierEnvironment>();
        [SerializeField]
        private List<ModifiersType> _modifiersTypes = new List<ModifiersType>();
        [SerializeField]
        private List<TModifiers> _modifiersToDeactivate = new List<TModifiers>();
        [SerializeField]
        private List<IncompatibleModifiers> _incompatibleModifiers = new List<IncompatibleModifiers>();

        private Dictionary<TModifiers, IModifierEnvironment> _modifiersDictionary = new Dictionary<TModifiers, IModifierEnvironment>();

        #endregion Fields

        #region Methods

        /// <summary>
        /// Keys the presets by their kind; a later preset of the same kind replaces an earlier one.
        /// </summary>
        public void FillDictionary()
        {
            _modifiersDictionary.Clear();
            foreach (ModifierEnvironment modifier in _modifiersEnvironment)
            {
                if (modifier != null)
                    _modifiersDictionary[modifier.ModifierType] = modifier;
            }
        }

        /// <summary>
        /// Null when there is no preset of that kind.
        /// </summary>
        public IModifierEnvironment GetModifierEnvironment(TModifiers modifierType)
        {
            IModifierEnvironment modifier;
            _modifiersDictionary.TryGetValue(modifierType, out modifier);
            return modifier;
        }

        public void SetModifierEnvironment(TModifiers modifierType, IModifierEnvironment modifierEnvironment)
        {
            _modifiersDictionary[modifierType] = modifierEnvironment;
        }

        /// <summary>
        /// Null when the name has no entry.
        /// </summary>
        public List<TModifiers> GetModifiersEnvironmentType(string type)
        {
            foreach (ModifiersType modifiersType in _modifiersTypes)
            {
                if (modifiersType.Type == type)
                    return modifiersType.Modifiers;
            }
            return null;
        }

        public List<TModifiers> GetModifiersToDeactivate()
        {
            return _modifiersToDeactivate;
        }

        /// <summary>
        /// Null when the modifier has no entry.
        /// </summary>
        public List<TModifiers> GetIncompatibleModifiersType(TModifiers modifierType)
        {
            foreach (IncompatibleModifiers incompatible in _incompatibleModifiers)
            {
                if (incompatible.Modifier == modifierType)
                    return incompatible.Incompatibles;
            }
            return null;
        }

        #endregion Methods
    }
}
