/*
 * Button that sends its configured fsmEvent to the simulator state machine and, unless
 * isGlobalEvent is set, also to the login state machine. Both machines are obtained from the
 * injected factory during injection. Selecting the button publishes its ButtonDescriptionInfo on
 * the event hub.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.ZMS;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HFsmEventButton : HButton
    {
        public bool isGlobalEvent = false;
        public string fsmEvent;
        [Inject] private ProductFsmFactory playmakerFSMGameObject;
        protected PlayMakerFSM simFSM;
        protected PlayMakerFSM loginFSM;   

        [SerializeField] protected ButtonDescriptionInfo buttonDescriptionData;

        /// <summary>
        /// The title is localized from the description data's Title, not from the label's own text.
        /// </summary>
        [Inject]
        protected void Initialize()
        {
            if (ObjectUtil.IsNotNull(ButtonTitle))
            {
                ButtonTitle.text = _localization.Get(buttonDescriptionData.Title);
            }

            GameObject simFSMGameObject = playmakerFSMGameObject.CreateSimulatorFsm();
            simFSM = simFSMGameObject.GetComponent<PlayMakerFSM>();

            GameObject loginFSMGameobject = playmakerFSMGameObject.CreateLoginFsm();
            loginFSM = loginFSMGameobject.GetComponent<PlayMakerFSM>();
        }

        public override void ProcessOnClick()
        {     
            if (ObjectUtil.IsNotNull(simFSM))
            {
                simFSM.SendEvent(fsmEvent);
            }

            // With isGlobalEvent set to true, only the simulator machine receives the event.
            if (ObjectUtil.IsNotNull(loginFSM) && !isGlobalEvent)
            {
                loginFSM.SendEvent(fsmEvent);
            }
        }

        public override void ProcessOnSelect()
        {
            eventHUB.Publish<ButtonDescriptionInfo>(buttonDescriptionData);
        }

        public override void ApplyData(object data)
        {

        }

        public override void RefreshData(object data)
        {

        }
    }
}
