/*
 * Button that reports its dialog signal to the GUI service when clicked and then closes the last
 * popup; an optional callback can stop the signal from being reported.
 */
using TellaDor.ZMS;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
namespace TellaDor.HUD
{
    public class HDialogButton : HButton
    {
        [SerializeField] private DIALOG_SIGNAL dialogSignal;
        public DIALOG_SIGNAL DialogSignal
        {
            get { return dialogSignal;  }
            set { dialogSignal = value; }
        }

        #region 'Signal callback'

        // Signal callback to check that certain conditions are met to process current signal
        public Func<string, bool> signalCallback;

        #endregion

        /// <summary>
        /// Runs on injection and uses the title's current text as the localization key, so the Text
        /// must hold a key rather than display text by then.
        /// </summary>
        [Inject]
        protected void Initialize()
        {
            ButtonTitle.text = _localization.Get(ButtonTitle.text);
        }

        /// <summary>
        /// When the callback returns false, the signal is not evaluated but the popup still closes;
        /// with no callback set, the signal goes through.
        /// </summary>
        public override void ProcessOnClick()
        {
            bool gui = true;
            if (signalCallback != null)
            {
                gui = signalCallback(dialogSignal.ToString());
            }

            if (_guiService != null && gui)
            {
                _guiService.EvaluatePopupSignal(dialogSignal.ToString());
            }

            _guiService.CloseLastPopup();
        }

        public override void ProcessOnSelect()
        {
            base.ProcessOnSelect();
            Button btn = GetComponent<Button>();
            btn.Select();
        }

        public override void ApplyData(object data)
        {
            
        }

        public override void RefreshData(object data)
        {
           
        }
    }
}
