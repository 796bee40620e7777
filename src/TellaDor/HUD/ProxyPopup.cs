using System;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// A popup of the GUI manager configuration. Its panel is copied from the prefab and injected
    /// when first asked for, and again once Close has put it away.
    /// </summary>
    public class ProxyPopup
    {
        private readonly IGUIService guiService;
        private readonly string prefabName;

        private IPopupPanel panel;

        public ProxyPopup(IGUIService guiService, string prefabName)
        {
            this.guiService = guiService;
            this.prefabName = prefabName;
        }

        public IPopupPanel popupPanel
        {
            get
            {
                if (!IsOpen)
                {
                    GameObject popup = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabName));
                    popup.name = prefabName;
                    guiService.Container.InjectGameObject(popup);
                    panel = popup.GetComponent<IPopupPanel>();
                    panel.guiManager = guiService;
                }
                return panel;
            }
        }

        public GameObject firtSelectedObject
        {
            get { return popupPanel.firtSelectedObject; }
        }

        public void Show(IPopupData data, Func<string, bool> signalCallback)
        {
            popupPanel.Show(data, signalCallback);
        }

        /// <summary>
        /// GoFront, GoBack and Close act on the panel only while it is open.
        /// </summary>
        public void GoFront()
        {
            if (IsOpen)
            {
                panel.GoFront();
            }
        }

        public void GoBack()
        {
            if (IsOpen)
            {
                panel.GoBack();
            }
        }

        public void Close()
        {
            if (IsOpen)
            {
                panel.Close();
            }
        }

        private bool IsOpen
        {
            get { return panel != null && (MonoBehaviour)panel != null && ((MonoBehaviour)panel).gameObject.activeSelf; }
        }
    }
}
