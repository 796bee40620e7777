/*
 * Shows a localized interlude message and, once per second, rewrites the label with the seconds
 * elapsed since the message appeared. ShowMessage restarts the counting coroutine and HideMessage
 * and OnDestroy stop it. The isRunning flag is shared with the coroutine loop, so a stopped timer
 * stops writing.
 */
using System.Collections;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_Interlude : AbstractHComponentWithMessagingSupport
    {
        public HDES_Interlude InterludeDescriptor;
        /// <summary>
        /// Handle of the current timer coroutine, kept so that a later message or HideMessage can
        /// stop exactly that run.
        /// </summary>
        private IEnumerator updateTimerProc;
        private bool isRunning;

        public HCOM_Interlude()
        {
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            InterludeDescriptor = descriptor as HDES_Interlude;
        }

        public override void ShowMessage(IHUDMessage message)
        {
            InterludeMessageData interludeMessage = message as InterludeMessageData;

            // Messages of other types, a missing label or an inactive component are ignored; Unity
            // does not run coroutines on an inactive object.
            if (interludeMessage != null && InterludeDescriptor != null && InterludeDescriptor.messageLabel != null && isActiveAndEnabled)
            {

                InterludeDescriptor.messageLabel.text = Localization.Get(interludeMessage.message);

                if(isRunning)
                {
                    isRunning = false;
                    StopCoroutine(updateTimerProc);
                }

                // The localized text is captured once, so each tick formats from the bare text:
                // after three seconds a message "Wait" reads "Wait [3]", not "Wait [2] [3]".
                updateTimerProc = UpdateTimer(InterludeDescriptor.messageLabel.text);
                isRunning = true;
                StartCoroutine(updateTimerProc);
            }
        }

        public override void HideMessage()
        {
            isRunning = false;
            StopCoroutine(updateTimerProc);
        }

        private IEnumerator UpdateTimer (string message)
        {
            var counter = 0;
            while (isRunning)
            {
                yield return new WaitForSeconds(1.0f);

                counter++;

                InterludeDescriptor.messageLabel.text = string.Format("{0} [{1}]",message, counter);

            }
        }

        public override void ShowComponent(object screenData)
        {
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
        }
    }
}
