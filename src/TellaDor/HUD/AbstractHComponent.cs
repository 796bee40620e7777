/*
 * Base for HUD components that sit under a parent screen and are described by an
 * IHComponentDescriptor. InitializeComponent must run first: it stores the screen and descriptor
 * and wires child HWidgets back to this component. ShowComponent and HideComponent read the
 * descriptor, so they need that call to have happened. Localization and the GUI service come from
 * Zenject injection into private and protected fields and are exposed read-only.
 */
using TellaDor.Log;
using TellaDor.Services;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public abstract class AbstractHComponent : MonoBehaviour, IHComponent
    {
        [Inject]
        private ILocalizationService _localization;
        /// <summary>
        /// Set in the field initializer, so the logger singleton is queried once for each component
        /// instance, before any injection.
        /// </summary>
        protected TellaDor.Log.IExtendedLogger logger = Singleton<TellaDor.Log.LogManager>.Instance.GetLogger();

        public List<HWidget> hudElements = null;
        public List<AbstractHComponent> hudComponents = null;

        protected object _screenData = null;

        protected IHScreen _parentScreen = null;

        #region Dependencias de servicios externos


        [Inject]
        protected IGUIService _guiService;   //El servicio para la gestion de la interaccion de los graficos 

        #endregion 

        #region IHComponent implementation


        public abstract void ShowComponent(object screenData);


        /// <summary>
        /// Default ID is the hash code as a string; derived classes can override it when a stable
        /// ID is needed.
        /// </summary>
        public virtual string ComponentID
        {
            get
            {
                return this.GetHashCode().ToString();
            }
        }

        public ILocalizationService Localization
        {
            get
            {
                return this._localization;
            }
        }

        public IHComponentDescriptor ComponentDescriptor
        {
            get;
            protected set;
        }

        public object ScreenData
        {
            get
            {
                return _screenData;
            }
            protected set
            {
                _screenData = value;
            }
        }

        public IHScreen ParentScreen
        {
            get
            {
                return _parentScreen;
            }
            protected set
            {
                _parentScreen = value;
            }
        }

        public TellaDor.Services.IGUIService GUIService
        {
            get { return this._guiService; }
        }

        /// <summary>
        /// Only direct children are checked for an HWidget, not deeper descendants. The two lists
        /// are created empty when null and are not filled here.
        /// </summary>
        public virtual void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _parentScreen = screen;
            ComponentDescriptor = descriptor;

            if (hudComponents == null)
            {
                hudComponents = new List<AbstractHComponent>(transform.childCount);
            }

            if (hudElements == null)
            {
                hudElements = new List<HWidget>();
            }

            for (int i = 0; i < transform.childCount; i++)
            {
                var widget = transform.GetChild(i).GetComponent<HWidget>();
                if (widget != null)
                {
                    widget.ParentComponent = this;
                    widget.ContainerScreen = screen;

                }

            }

        }

        /// <summary>
        /// Requires ComponentDescriptor to be set. When the descriptor has a RootPanel, that panel
        /// is shown; otherwise this component's own GameObject is activated through HUDTools.
        /// </summary>
        public virtual void ShowComponent()
        {
            if (ComponentDescriptor.RootPanel)
            {
                ComponentDescriptor.RootPanel.gameObject.SetActive(true);
            }
            else
            {
                HUDTools.SetActive(gameObject, true);
            }
        }

        /// <summary>
        /// Mirrors ShowComponent: it hides the descriptor's RootPanel if there is one, else this
        /// GameObject.
        /// </summary>
        public virtual void HideComponent()
        {
            if (ComponentDescriptor.RootPanel)
            {
                ComponentDescriptor.RootPanel.gameObject.SetActive(false);
            }
            else
            {
                HUDTools.SetActive(gameObject, false);
            }

        }

        /// <summary>
        /// Change the visual state of any selectable to show that is active o its opposite
        /// </summary>
        /// <param name="toggle"></param>
        /// <param name="active"></param>
        protected void ToggleVisualActivation(Selectable toggle, bool active)
        {
            // Only Toggles are handled, and their targetGraphic must be an Image or the cast
            // throws; any other Selectable is left unchanged.
            if (toggle is Toggle)
            {
                if (active)
                {
                    ((Image)((Toggle)toggle).targetGraphic).sprite = ((Toggle)toggle).spriteState.pressedSprite;
                }
                else //desactivar
                {
                    // With no disabled sprite set, deactivating keeps whatever sprite the image
                    // already shows.
                    if (ObjectUtil.IsNotNull(((Toggle)toggle).spriteState.disabledSprite))
                        ((Image)((Toggle)toggle).targetGraphic).sprite = ((Toggle)toggle).spriteState.disabledSprite;
                }
            }
        }

        #endregion 

    }

}
