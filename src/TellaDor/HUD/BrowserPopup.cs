using System;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Download popup of the embedded web page: the page's download buttons open it, and while it
    /// is open the panel locks its navigation (OpenDownloadPopup, CloseDownloadPopup).
    /// </summary>
    public class BrowserPopup : MonoBehaviour
    {
        public GameObject downloadPopup;
        public GameObject[] downloadButtons;

        public event Action OpenDownloadPopup;
        public event Action CloseDownloadPopup;

        public void ShowDownloadPopup()
        {
            downloadPopup.SetActive(true);
            if (OpenDownloadPopup != null)
                OpenDownloadPopup();
        }

        public void HideDownloadPopup()
        {
            downloadPopup.SetActive(false);
            if (CloseDownloadPopup != null)
                CloseDownloadPopup();
        }

        /// <summary>
        /// Hides the download buttons (and an open popup) when the page is put away.
        /// </summary>
        public void HideDownloadButtons()
        {
            if (downloadPopup != null && downloadPopup.activeSelf)
                HideDownloadPopup();
            if (downloadButtons == null)
                return;
            foreach (GameObject button in downloadButtons)
            {
                if (button != null)
                    button.SetActive(false);
            }
        }
    }
}
