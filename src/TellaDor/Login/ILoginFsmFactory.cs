using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.Login
{
    /// <summary>
    /// Create an instance of FSM Login based on PrefabContext
    /// </summary>
    [System.Obsolete]
    public interface ILoginFsmFactory
    {
        /// <summary>
        /// Creates the login state machine for the given product and country; the overload without
        /// arguments uses the current values.
        /// </summary>
        GameObject CreateLoginFSM(string product, string country);
        /// <summary>
        /// Overload without arguments.
        /// </summary>
        GameObject CreateLoginFSM();
    }
}
