/*
 * Socrates and telemetry panel parts: a switch button and menu, two MultiImageToggles, a title,
 * back and forward navigation buttons with a separator, and CanvasGroups for the browser and
 * telemetry cam views.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_PI_SocratesAndTelemetryPanel : AbstractHComponentDescriptor {

        public Button SwitchButton;
        public GameObject SwitchMenu;

        public MultiImageToggle SocratesToggle;
        public MultiImageToggle TelemetryAndCamToggle;
        public Text TitleText;
        public Button BackNavigationButton;
        public Button ForwardNavigationButton;
        public GameObject NavigationSeparator;

        public CanvasGroup SocratesBrowserGroup;
        public CanvasGroup TelemetryCamGroup;
    }
}
