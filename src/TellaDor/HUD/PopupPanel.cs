using System;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Popup with a title, a message and dialog buttons. Show copies what it needs from the data
    /// (the GUI service destroys the data right after) and shows the buttons whose flag is set in
    /// data.buttons; a button's signal goes to the callback given to Show. A popup whose data says
    /// autoClose closes by itself closeAt seconds after it shows, through the GUI service.
    /// </summary>
    public class PopupPanel : MonoBehaviour, IPopupPanel
    {
        public Text title;
        public Text message;
        public HDialogButton[] buttons = new HDialogButton[0];

        public IGUIService guiManager { get; set; }

        public GameObject firtSelectedObject { get; private set; }

        public void Show(IPopupData data)
        {
            Show(data, null);
        }

        public void Show(IPopupData data, Func<string, bool> callback)
        {
            title.text = data.title;
            message.text = data.message;

            firtSelectedObject = null;
            for (int i = 0; i < buttons.Length; i++)
            {
                BUTTON_FLAGS flag = buttons[i].DialogSignal == DIALOG_SIGNAL.ACCEPT ? BUTTON_FLAGS.FLAG_ACCEPT : BUTTON_FLAGS.FLAG_CANCEL;
                bool shown = (data.buttons & (int)flag) != 0;

                buttons[i].signalCallback = callback;
                buttons[i].gameObject.SetActive(shown);
                if (shown && firtSelectedObject == null)
                {
                    firtSelectedObject = buttons[i].gameObject;
                }
            }

            CancelInvoke("CloseByItself");
            if (data.autoClose)
            {
                Invoke("CloseByItself", data.closeAt);
            }
        }

        /// <summary>
        /// Closed through the GUI service, as its last popup, so the screen below takes its selection again.
        /// </summary>
        private void CloseByItself()
        {
            guiManager.CloseLastPopup();
        }

        /// <summary>
        /// The popup goes at once; its object is destroyed at the end of the frame.
        /// </summary>
        public void Close()
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }

        public void GoBack()
        {
            SetInteractable(false);
        }

        public void GoFront()
        {
            SetInteractable(true);
        }

        private void SetInteractable(bool front)
        {
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.interactable = front;
                canvasGroup.blocksRaycasts = front;
            }
        }
    }
}
