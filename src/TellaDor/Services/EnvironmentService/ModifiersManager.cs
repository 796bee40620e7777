using System.Collections.Generic;
using TellaDor.Log;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Manager of one modifier kind. This base applies a preset without changing the scene itself
    /// (the cameras, the glass and the other listeners of the environment events do that) and
    /// requires no further modifiers; kinds that drive scene objects derive from it and set
    /// _modifierManagerType in Initialize.
    /// </summary>
    public class ModifiersManager : IModifiersManager
    {
        protected IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
        protected readonly string logTag;

        [Inject]
        protected IEnvironmentComponents _envComponents;

        [Inject]
        protected IEnvironmentService _envService;

        protected TModifiers _modifierManagerType;

        protected ModifiersManager()
        {
            logTag = GetType().Name;
        }

        public ModifiersManager(TModifiers modifierManagerType) : this()
        {
            _modifierManagerType = modifierManagerType;
        }

        public TModifiers TModifiers
        {
            get { return _modifierManagerType; }
        }

        public virtual void Initialize()
        {
        }

        public virtual bool Validate(Dictionary<TModifiers, IModifierEnvironment> modifiersEnabled)
        {
            return true;
        }

        public virtual List<ModifierEnvironment> Apply(IModifierEnvironment modifierEnvironment)
        {
            logger.Log(logTag, "El modificador se ha activado: " + modifierEnvironment.ConfigurationId);
            return new List<ModifierEnvironment>();
        }

        public virtual void Revert()
        {
            logger.Log(logTag, "El modificador se ha desactivado: " + _modifierManagerType);
        }

        public virtual void Dispose()
        {
        }

        public virtual List<ModifierEnvironment> SetModifier(IModifierEnvironment modifierEnvironment, TIntensity intensity)
        {
            return Apply(modifierEnvironment);
        }
    }
}
