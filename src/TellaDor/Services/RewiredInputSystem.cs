/*
 * Exposes Rewired input for one player, chosen by the injected inputPlayerName, as an input
 * service. Initialize picks that player and turns off the controller maps of every other player.
 * It then snapshots the axis and button actions in the Rewired mapping, builds the event system on
 * the player, hands it all unassigned joysticks, and raises OnServiceReady. Polling calls read the
 * player directly, while subscription calls first check the action id against the snapshot and
 * throw for unknown ids. Initialize must run before any other member, since player, logger and the
 * event system are all set there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TellaDor.Exceptions;
using TellaDor.Log;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    public class RewiredInputSystem : MonoBehaviour, IInputService, IGlobalService, IInitializable, IService
    {
        [Inject(Id = "InputPlayerName")] string inputPlayerName;

        Player player;

        InputEventSystem inputEventSystem;

        List<InputAction> axis = new List<InputAction>();

        List<InputAction> buttons = new List<InputAction>();

        IExtendedLogger logger;

        readonly string logTag = "Input";

        public RewiredInputSystem()
        {
            // Stays false until Initialize finishes, so clients such as the minimap can wait on
            // OnServiceReady instead.
            IsServiceReady = false;
        }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public string ServiceName
        {
            get { return "Rewired Input System"; }
        }

        public bool IsServiceReady { get; private set; }

        public void GlobalInitialization()
        {
            Initialize();
        }

        //This method is called the first time the obejct is injected.
        public void Initialize()
        {
            GetPlayer();

            axis = GetActionsByType(InputActionType.Axis);
            buttons = GetActionsByType(InputActionType.Button);

            inputEventSystem = new InputEventSystem(player);

            AddJosticks();

            logger = LogManager.Instance.GetLogger();

            IsServiceReady = true;

            if (OnServiceReady.IsNotNull())
                OnServiceReady(this);
        }

        void GetPlayer()
        {
            // If several players share the name, the last one wins; if none does, player stays
            // null. Every other player keeps its controllers but has all maps disabled.
            for(int count = 0; count < ReInput.players.allPlayerCount; count ++)
            {
                var p = ReInput.players.AllPlayers[count];

                if (string.Equals(p.name, inputPlayerName))
                    player = p;
                else
                    p.controllers.maps.SetAllMapsEnabled(false);
            }
        }

        void AddJosticks()
        {
            foreach (var joystick in ReInput.controllers.Joysticks)
            {
                // Only joysticks that no player owns yet are added, so controllers already
                // assigned elsewhere stay where they are.
                if(!ReInput.controllers.IsJoystickAssigned(joystick))
                    player.controllers.AddController(joystick, false);
            }
        }

        public bool GetAnyButton()
        {
            return player.GetAnyButton();
        }

        public bool GetButton(int actionButton)
        {
            return player.GetButton(actionButton);
        }

        public bool GetButtonUp(int actionButton)
        {
            return player.GetButtonUp(actionButton);
        }

        public bool GetButtonDown(int actionButton)
        {
            return player.GetButtonDown(actionButton);
        }

        public float GetButtonTimePressed(int actionButton)
        {
            return player.GetButtonTimePressed(actionButton);
        }

        public float GetAxis(int actionAxisName)
        {
            return player.GetAxis(actionAxisName);
        }

        public void SubscribeAxis(Action<InputEventData> callback, int actionId)
        {
            // Throws InputActionException for an id that is neither an axis nor a button, before
            // the event system is touched.
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.SubscribeAxis(callback, actionId);
        }

        public void SubscribeButtonPressed(Action<InputEventData> callback, int actionId)
        {
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.SubscribeButtonPressed(callback, actionId);
        }

        public void SubscribeButtonReleased(Action<InputEventData> callback, int actionId)
        {
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.SubscribeButtonReleased(callback, actionId);
        }

        public void UnsubscribeAxis(Action<InputEventData> callback, int actionId)
        {
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.UnsubscribeAxis(callback, actionId);
        }

        public void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId)
        {
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.UnsubscribeButtonPressed(callback, actionId);
        }

        public void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId)
        {
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.UnsubscribeButtonReleased(callback, actionId);
        }

        void CheckActionNameInSystemInt(int actionId)
        {
            var isAnAxis = IsAxis(actionId);
            var isAButton = IsButton(actionId);

            // An id must be in the axis or button snapshot taken in Initialize, so actions added
            // to the mapping later are rejected. The exception is logged twice, as an exception
            // and as an error under the Input tag, and then thrown to the caller.
            if (!isAnAxis && !isAButton)
            {
                var exception = new InputActionException(actionId.ToString());
                logger.LogException(exception);

                logger.LogError(logTag, exception.ToString());

                throw exception;
            }
        }

        bool IsAxis(int actionId)
        {
            return GetActionAxis().Contains(actionId);
        }

        bool IsButton(int actionId)
        {
            return GetActionButtons().Contains(actionId);
        }

        /// <summary>
        /// Builds a new array from the snapshot on every call, so each id check is a linear scan.
        /// </summary>
        public int[] GetActionAxis()
        {
            return axis.Select(inputAction => inputAction.id).ToArray();
        }

        public int[] GetActionButtons()
        {
            return buttons.Select(inputAction => inputAction.id).ToArray();
        }

        List<InputAction> GetActionsByType(InputActionType actionType)
        {
            // Evaluated once per type in Initialize; the lists are not refreshed afterwards.
            return ReInput.mapping.Actions
                  .Where(inputAccion => inputAccion.type == actionType).ToList();
        }

        public string[] GetEventsInfo()
        {
            return inputEventSystem.GetEventsInfo();
        }

    }
}
