/*
 * CPF entry form references: last digit button, title, cancel, grid and help group, plus the
 * confirm and cancel event names held as plain strings.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TellaDor.HUD {
    public class HDES_CPFDigits : AbstractHComponentDescriptor {
        public HUD_E_CPFDigit lastNumberButton;
        public Text formTitle;
        public Selectable cancelButton;
        public HorizontalLayoutGroup grid;
        public GameObject infoHelpGroup;

        public string CPFConfirmReadEventName;
        public string CPFCancelReadEventName;

    }
}
