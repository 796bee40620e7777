using UnityEngine;

namespace TellaDor
{
    /// <summary>
    /// Se usa para reset en el final del problema.
    /// </summary>
    public interface IReseteableObject
    {
        /// <summary>
        /// Takes no arguments; each implementer restores its own state.
        /// </summary>
        void ResetObject();
    }
}
