using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base HUD element (buttons, rows, selectors). Its component and screen are set by the
    /// component that holds it, and its data comes through ApplyData and RefreshData.
    /// </summary>
    public abstract class HWidget : MonoBehaviour
    {
        protected IExtendedLogger logger = LogManager.Instance.GetLogger();
        protected string logTag
        {
            get { return GetType().Name; }
        }

        [Inject]
        protected ILocalizationService _localization;

        [Inject]
        protected IGUIService _guiService;

        public virtual AbstractHComponent ParentComponent { get; set; }

        public IHScreen ContainerScreen { get; set; }

        /// <summary>
        /// Shows new data in the element.
        /// </summary>
        public abstract void ApplyData(object data);

        /// <summary>
        /// Updates the element with newer data of what it shows.
        /// </summary>
        public abstract void RefreshData(object data);
    }
}
