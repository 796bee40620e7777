using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Base of the environment modifiers, the settings of one kind of modifier (smallest piece: the
    /// type the modifiers' managers hand on; its members are the environment's to write).
    /// </summary>
    public abstract class ModifierEnvironment : ScriptableObject
    {
    }
}
