/*
 * Builds popup data announcing an update and stores it in PopupDataContainer on state entry. The
 * installed version comes from the bundle service at injection, or later through its version
 * event. The newer version is read from the user environment variable latestVersion, and comparing
 * the two picks the text.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Zenject;
using TellaDor.Services;
using TellaDor.Log;
using TellaDor.HUD;

namespace TellaDor.PlayMaker.Actions {
    /// <summary>
    /// Send update information to a variable.
    /// </summary>
    [ActionCategory(ActionCategory.GUIElement)]
    [Tooltip("Send update information to a variable")]
    public class HUDUpdatePopupData : FsmStateAction {


        public FsmObject PopupDataContainer;

        protected IExtendedLogger logger = LogManager.Instance.GetLogger();
        private string currentVersion = string.Empty;

        [Inject]
        ILocalizationService _localization;

        [Inject]
        IBundleService bundleservice;

        /// <summary>
        /// If the bundle service is not ready yet, the handler is attached and detaches itself
        /// after the first result, so currentVersion stays empty until then.
        /// </summary>
        [Inject]
        protected void Initialize() {

            if (bundleservice.IsServiceReady)
                currentVersion = bundleservice.ReadLatestVersion();
            else
                bundleservice.OnBundleVersionResult += HandleLabelversion;

        }

        public override void OnEnter() {

            string newversion = string.Empty;
            // A failure here is logged and newversion stays empty.
            try {
                newversion = System.Environment.GetEnvironmentVariable("latestVersion", EnvironmentVariableTarget.User);
            }
            catch {
                logger.Log("Error: Environment.GetEnvironmentVariable(latestVersion, EnvironmentVariableTarget.User);");
            }

            PopUpData PopUpData = ScriptableObject.CreateInstance<PopUpData>();

            // Equal versions give the contents-update text; otherwise the message is spliced from
            // three localized pieces around the current and new versions. An unset variable yields
            // null, which never equals currentVersion. If both are empty, as when the read fails
            // before the bundle version arrives, the contents-update text is chosen.
            if (currentVersion.Equals(newversion)) {
                PopUpData.title = _localization.Get("update_contents_popup_title");
                PopUpData.message = _localization.Get("update_contents_popup_description");
            }
            else {
                PopUpData.title = _localization.Get("update_popup_title");
                PopUpData.message = _localization.Get("update_popup_description_1") + currentVersion + _localization.Get("update_popup_description_2") + newversion + _localization.Get("update_popup_description_3");
            }


            PopupDataContainer.Value = PopUpData;

            // Finishes in the same frame.
            Finish();
        }

        void HandleLabelversion(string result) {
            currentVersion = result;
            bundleservice.OnBundleVersionResult -= HandleLabelversion;
        }
    }

}
