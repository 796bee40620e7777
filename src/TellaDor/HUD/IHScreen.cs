using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// interface screen
    /// </summary>
    public interface IHScreen : IScreenHasSelectableObject, IStackable
    {
        /// <summary>
        /// Obtiene la referencia a lo que deberia ser el objeto por defecto seleccionado en la escena cuando se carga.
        /// </summary>
        GameObject defaultSelectedObjectInScreen { get; }

        /// <summary>
        /// Obtiene o pone el modo de depuración para la pantalla
        /// </summary>
        bool DebugMode { get; set; }

        /// <summary>
        /// Static screens take their background material from GetMaterialBackgroundName.
        /// </summary>
        bool StaticScreen { get; set; }

        /// <summary>
        /// Inicializa la pantalla
        /// </summary>
        void InitializeScreen();

        /// <summary>
        /// Shows the screen
        /// </summary>
        void ShowScreen(object screenData);

        /// <summary>
        /// Hides the screen
        /// </summary>
        void HideScreen();

        /// <summary>
        /// Indica si la pantalla debe mostrar a todas horas, en todos monitores el fondo de la HUD.
        /// </summary>
        /// <returns>True or False.</returns>
        bool MustShowMonitorBackground();

        /// <summary>
        /// Obtiene el nombre del material para pantallas estáticas.
        /// </summary>
        string GetMaterialBackgroundName();

        /// <summary>
        /// A component must be registered before ShowComponent or HideComponent can find it by id.
        /// </summary>
        void RegisterComponent(IHComponent component);

        /// <summary>
        /// Index of the monitor this screen is drawn on.
        /// </summary>
        int GetMonitorIndexForThisScreen();

        /// <summary>
        /// The id must match the ComponentID of a registered component.
        /// </summary>
        void ShowComponent(string id);

        void HideComponent(string id);
    }
}
