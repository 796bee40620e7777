/*
 * Holds the replay panel's slider, its information and time labels, and the play and pause
 * buttons, which raise OnClickButton when clicked.
 */
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
namespace TellaDor.HUD
{
    public class HDES_Replay : AbstractHComponentDescriptor
    {
        public HSlider slider;
        public Text labelInformation;
        public HEventButton playButton;
        public HEventButton pauseButton;

        public Text replayTime;
    }
}
