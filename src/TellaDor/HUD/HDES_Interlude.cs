/*
 * Holds the Text label that an interlude panel shows its message in.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HDES_Interlude : AbstractHComponentDescriptor
    {
        public Text messageLabel;
    }
}
