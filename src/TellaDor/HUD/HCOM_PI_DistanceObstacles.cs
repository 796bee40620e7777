/*
 * Highlights which of three obstacle spawn distances is in effect and keeps that highlight in step
 * with PI_SPAWNDISTANCE network messages. Init registers OnDistanceChanged with the injected
 * network message service and stores the returned id. OnDisable unregisters with that id, and
 * OnEnable registers again. isHandlerRegistered keeps this to at most one registration at a time.
 * Incoming messages and direct calls both end in OnClickDistanceObstacleButton, which maps a
 * distance to one highlighted button.
 */
using UnityEngine;
using TellaDor.Services;
using Zenject;
using TellaDor.Services.Network.Messages;

namespace TellaDor.HUD
{
    public class HCOM_PI_DistanceObstacles : AbstractHComponent
    {
        private HDES_PI_DistanceObstacles distanceObstaclesDescriptor;
        [Inject]
        private INetworkMessageService netMessageService;
        NetworkMessageID networkMessageId;
        /// <summary>
        /// True between a registration and its matching unregistration; it stops a second
        /// registration and an unregistration of an id that is not held.
        /// </summary>
        private bool isHandlerRegistered;

        public HCOM_PI_DistanceObstacles()
        {

        }

        /// <summary>
        /// Runs once Zenject has filled netMessageService, and again from OnEnable; while a handler
        /// is registered, the flag makes a repeat call do nothing.
        /// </summary>
        [Inject]
        void Init()
        {
            if (isHandlerRegistered)
            {
                return;
            }
            this.networkMessageId = netMessageService.RegisterClientMessageHandler<CrossingSpawnDistanceNetMessage>(NetMessageType.PI_SPAWNDISTANCE, OnDistanceChanged);
            isHandlerRegistered = true;
        }

        public void OnClickDistanceObstacleButton(float obstacleDistance)
        {
            if (ObjectUtil.IsNotNull(obstacleDistance))
            {
                // Floats are compared through MathUtils.AreEquals rather than ==. A distance of
                // 100 lights easyDistanceButton, 30 lights immediateDistanceButton and 50 lights
                // difficultDistanceButton; any other distance leaves the highlight unchanged.
                if (MathUtils.AreEquals(obstacleDistance, 100))
                {
                    ToggleVisualActivation(distanceObstaclesDescriptor.easyDistanceButton, true);
                    ToggleVisualActivation(distanceObstaclesDescriptor.immediateDistanceButton, false);
                    ToggleVisualActivation(distanceObstaclesDescriptor.difficultDistanceButton, false);
                }
                else if (MathUtils.AreEquals(obstacleDistance, 30))
                {
                    ToggleVisualActivation(distanceObstaclesDescriptor.easyDistanceButton, false);
                    ToggleVisualActivation(distanceObstaclesDescriptor.immediateDistanceButton, true);
                    ToggleVisualActivation(distanceObstaclesDescriptor.difficultDistanceButton, false);
                }
                else if (MathUtils.AreEquals(obstacleDistance, 50))
                {
                    ToggleVisualActivation(distanceObstaclesDescriptor.easyDistanceButton, false);
                    ToggleVisualActivation(distanceObstaclesDescriptor.immediateDistanceButton, false);
                    ToggleVisualActivation(distanceObstaclesDescriptor.difficultDistanceButton, true);
                }
            }
        }


        void OnDistanceChanged(BaseNetMessage netMsg)
        {
            CrossingSpawnDistanceNetMessage msg = netMsg as CrossingSpawnDistanceNetMessage;
            OnClickDistanceObstacleButton(msg.distance);
        }


        public override void ShowComponent(object screenData)
        {
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            distanceObstaclesDescriptor = (HDES_PI_DistanceObstacles)descriptor;
            OnClickDistanceObstacleButton(50);
        }
        
        void OnEnable()
        {
            // If OnEnable runs while the service is still null, registration is left to Zenject's
            // call of Init.
            if (netMessageService != null)
            {
                Init();
            }
        }

        void OnDisable()
        {
            if (!isHandlerRegistered)
            {
                return;
            }
            netMessageService.UnRegisterClientMessageHandler(networkMessageId);
            isHandlerRegistered = false;
        }
    }
}
