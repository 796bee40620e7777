/*
 * Holds the main menu's title, warning and download-status Texts, its login, configuration and
 * update controls, and two status Images.
 */
using UnityEngine;
using UnityEngine.UI;
namespace TellaDor.HUD
{
    public class HDES_MainMenu : AbstractHComponentDescriptor
    {
        public Text warningTitle;
        public Text screenTitle;
        public Text statusInfoDownload;
        public Selectable loginButton;
        public Selectable configurationButton;
        public Selectable updateButton;

        public Image configurationImage;
        public Image timingImage; 
    }
}
