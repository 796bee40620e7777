using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Base of the environment presets: one settings asset of one modifier kind. Each kind sets
    /// _modifierType in its constructor and tells its folder, default intensity, event id and
    /// localisation key.
    /// </summary>
    public abstract class ModifierEnvironment : ScriptableObject, IModifierEnvironment
    {
        #region Fields

        [SerializeField]
        private string _configurationId;

        [SerializeField]
        private TCaseModifier _typeCaseModifier;

        protected TModifiers _modifierType;

        #endregion Fields

        #region Properties

        /// <summary>
        /// The settings file of the preset: its kind's folder and the asset name.
        /// </summary>
        public string Path
        {
            get
            {
                return string.Format("{0}/{1}", Folder, name);
            }
        }

        public string ConfigurationId
        {
            get
            {
                return _configurationId;
            }
            set
            {
                _configurationId = value;
            }
        }

        public TCaseModifier TypeCaseModifier
        {
            get
            {
                return _typeCaseModifier;
            }
        }

        public abstract string Folder { get; }

        public abstract TModifiers ModifierType { get; }

        public abstract TIntensity DefaultIntensity { get; }

        public abstract int EventID { get; }

        public abstract string LocalizationKey { get; }

        #endregion Properties
    }
}
