using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base interface for all GUI components
    /// </summary>
    public interface IHComponent
    {
        /// <summary>
        /// identificador
        /// </summary>
        string ComponentID { get;}

        /// <summary>
        /// Reference to parent screen
        /// </summary>
        IHScreen ParentScreen { get; }

        /// <summary>
        /// Reference to guiService
        /// </summary>
        IGUIService GUIService { get; }

        /// <summary>
        /// Descriptor
        /// </summary>
        IHComponentDescriptor ComponentDescriptor { get;  }

		/// <summary>
		/// Contains data associated and sent from a screen. 
		/// </summary>
		object ScreenData { get; }

        /// <summary>
        /// Initializes the component with its descriptor an it siblings
        /// </summary>
        void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor);

        /// <summary>
        /// Shows the component
        /// </summary>
        void ShowComponent();

        /// <summary>
        /// Shows the component
        /// </summary>
        void ShowComponent(object screenData);

        /// <summary>
        /// Hides the component
        /// </summary>
        void HideComponent();
    }
}
