using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// A scene object of the environment that switches on and off by itself (dust cloud,
    /// deformable surface) and tells its listeners through OnEnvEvent.
    /// </summary>
    public abstract class EnvironmentEvent : MonoBehaviour, IEnvironmentEvent
    {
        public abstract event EnvironmentEventDelegate OnEnvEvent;

        public abstract int EventID { get; }

        public abstract string LocalizationKey { get; }
    }
}
