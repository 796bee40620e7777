/*
 * Runs the instructor panel that switches between an embedded Socrates browser and a telemetry
 * camera view. A Socrates toggle picks the view, and a switch button opens a dropdown menu.
 * ConfigurePanels applies the chosen view, and Update closes the dropdown on a click elsewhere.
 * Start loads the product's Socrates URL into a child Browser and links the browser UI events to
 * the keyboard map and navigation bar, and OnDestroy unlinks them.
 */
using TellaDor.Services;
using TellaDor.Configuration;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using ZenFulcrum.EmbeddedBrowser;

namespace TellaDor.HUD {
    public class HCOM_PI_SocratesAndTelemetryPanel : AbstractHComponent {
        #region Private fields/properties

        [Inject]
        private IContextService _contextService;
        [Inject]
        private IConfiguration _configuration;
        [Inject]
        private IInputMapService _inputMapService;

        private HDES_PI_SocratesAndTelemetryPanel socratesAndTelemetryDescriptor;

        /// <summary>
        /// Whether the switch dropdown is open; it starts false, so the menu begins hidden.
        /// </summary>
        private bool dropDownMenu;
        private Browser browser;
        private BrowserPopup browserPopup;
        private SMKBrowserUI smkBrowserUI;

        #endregion
        #region Public Methods
        public override void ShowComponent(object screenData) { }

        /// <summary>
        /// Wires the switch button and Socrates toggle, hides the menu and applies the toggle's
        /// current view. browserPopup is only assigned in Start, so until then ConfigurePanels
        /// cannot hide the download buttons.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            base.InitializeComponent(screen, descriptor);
            socratesAndTelemetryDescriptor = (HDES_PI_SocratesAndTelemetryPanel)descriptor;

            socratesAndTelemetryDescriptor.SwitchButton.onClick.AddListener(ShowSwitchMenu);
            socratesAndTelemetryDescriptor.SocratesToggle.onValueChanged.AddListener(ShowSocratesMenu);

            socratesAndTelemetryDescriptor.SwitchMenu.SetActive(dropDownMenu);
            ConfigurePanels();
        }

        /// <summary>
        /// Each part is optional: a missing Browser, SMKBrowserUI or BrowserPopup just skips its
        /// own setup.
        /// </summary>
        private void Start() {
            browser = GetComponentInChildren<Browser>();
            if (ObjectUtil.IsNotNull(browser)) {
                browser.LoadURL(_configuration.ProductModel.ProductSocratesURL, true);
            }

            smkBrowserUI = GetComponentInChildren<SMKBrowserUI>();
            if (ObjectUtil.IsNotNull(smkBrowserUI)) {
                // The keyboard map stays off from EnterSocratesWeb until ExitSocratesWeb.
                smkBrowserUI.EnterSocratesWeb += DisableKeyboardMap;
                smkBrowserUI.ExitSocratesWeb += EnableKeyboardMap;
            }

            browserPopup = GetComponent<BrowserPopup>();
            if (ObjectUtil.IsNotNull(browserPopup)) {
                // While the download popup is open, the switch, back and forward buttons are not
                // interactable.
                browserPopup.OpenDownloadPopup += DisableNavigationBar;
                browserPopup.CloseDownloadPopup += EnableNavigationBar;
            }
        }

        private void EnableNavigationBar() {
            socratesAndTelemetryDescriptor.SwitchButton.interactable = true;
            socratesAndTelemetryDescriptor.BackNavigationButton.interactable = true;
            socratesAndTelemetryDescriptor.ForwardNavigationButton.interactable = true;
        }

        private void DisableNavigationBar() {
            socratesAndTelemetryDescriptor.SwitchButton.interactable = false;
            socratesAndTelemetryDescriptor.BackNavigationButton.interactable = false;
            socratesAndTelemetryDescriptor.ForwardNavigationButton.interactable = false;
        }

        private void DisableKeyboardMap() {
            _inputMapService.SetKeyboardMapEnabled(false);
        }

        private void EnableKeyboardMap() {
            _inputMapService.SetKeyboardMapEnabled(true);
        }

        private void ShowSwitchMenu() {
            dropDownMenu = !dropDownMenu;
            socratesAndTelemetryDescriptor.SwitchMenu.SetActive(dropDownMenu);
        }

        /// <summary>
        /// Ignores the state argument and reads the toggle itself. It ends by flipping the
        /// dropdown, so an open menu closes after a choice.
        /// </summary>
        private void ShowSocratesMenu(bool state) {
            ConfigurePanels();
            ShowSocratesNavigationButtons(socratesAndTelemetryDescriptor.SocratesToggle.isOn);
            ShowSwitchMenu();
        }

        /// <summary>
        /// The browser is hidden through its CanvasGroup (alpha, interactable, raycasts) rather
        /// than deactivated, so its GameObject stays active. The telemetry camera group is switched
        /// on or off as a whole.
        /// </summary>
        private void ConfigurePanels() {
            if (socratesAndTelemetryDescriptor.SocratesToggle.isOn) {
                socratesAndTelemetryDescriptor.TitleText.text = Localization.Get("Locution_0676");
                socratesAndTelemetryDescriptor.SocratesBrowserGroup.alpha = 1.0f;
                socratesAndTelemetryDescriptor.SocratesBrowserGroup.interactable = true;
                socratesAndTelemetryDescriptor.SocratesBrowserGroup.blocksRaycasts = true;
                socratesAndTelemetryDescriptor.TelemetryCamGroup.gameObject.SetActive(false);
            }
            else {
                socratesAndTelemetryDescriptor.TitleText.text = Localization.Get("Locution_0677");
                socratesAndTelemetryDescriptor.SocratesBrowserGroup.alpha = 0.0f;
                socratesAndTelemetryDescriptor.SocratesBrowserGroup.interactable = false;
                socratesAndTelemetryDescriptor.SocratesBrowserGroup.blocksRaycasts = false;
                socratesAndTelemetryDescriptor.TelemetryCamGroup.gameObject.SetActive(true);
                if (ObjectUtil.IsNotNull(browserPopup)) {
                    browserPopup.HideDownloadButtons();
                }
            }
        }

        private void ShowSocratesNavigationButtons(bool enable) {
            socratesAndTelemetryDescriptor.BackNavigationButton.gameObject.SetActive(enable);
            socratesAndTelemetryDescriptor.ForwardNavigationButton.gameObject.SetActive(enable);
            socratesAndTelemetryDescriptor.NavigationSeparator.SetActive(enable);
        }

        /// <summary>
        /// Checked on each frame the left button is held with the menu open, using a UI raycast at
        /// the mouse. Any hit carrying MultiImageToggle counts as inside the menu and keeps it
        /// open; otherwise the menu closes, and dropDownMenu turning false stops the check on later
        /// frames.
        /// </summary>
        private void Update() {
            // the menu disappear when an external click happens
            if (Input.GetMouseButton(0) && dropDownMenu) {
                PointerEventData pointerData = new PointerEventData(EventSystem.current);

                pointerData.position = Input.mousePosition;

                List<RaycastResult> results = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pointerData, results);

                foreach (var result in results) {
                    if (ObjectUtil.IsNotNull(result.gameObject.GetComponent<MultiImageToggle>()))
                        return;
                }

                ShowSwitchMenu();
            }
        }

        /// <summary>
        /// Unhooks only the browser events added in Start.
        /// </summary>
        private void OnDestroy() {
            if (ObjectUtil.IsNotNull(smkBrowserUI)) {
                smkBrowserUI.EnterSocratesWeb -= DisableKeyboardMap;
                smkBrowserUI.ExitSocratesWeb -= EnableKeyboardMap;
            }

            if (ObjectUtil.IsNotNull(browserPopup)) {
                browserPopup.OpenDownloadPopup -= DisableNavigationBar;
                browserPopup.CloseDownloadPopup -= EnableNavigationBar;
            }
        }
        #endregion
    }
}
