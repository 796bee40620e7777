using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Keeps track of focus under Unity UI navigation so selection can be restored.
    /// </summary>
    public interface IScreenHasSelectableObject
    {
        /// <summary>
        /// Obtiene o pone la referencia al primer objeto "Seleccionado" de la pantalla al aplicar la mecánica de UNITY UI de la escena.
        /// </summary>
        GameObject firstSelectableObject { get; set; }

        /// <summary>
        /// Obtiene o pone la referencia al último objeto "Seleccionado" de la pantalla al aplicar la mecánica de UNITY UI de la escena.
        /// </summary>
        GameObject lastSelectedObject { get; set; }

    }
}
