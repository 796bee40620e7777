/*
 * Drives the indicator sound from three data bus values: the warning lights and the left and right
 * blinkers. Each handler updates its own flag, then posts Indicadores_On when its input turns on
 * while the other two are off, or Indicadores_Off when none of the three is on. A change while
 * another input is still on posts nothing. Subscriptions are made in InitManager and dropped in
 * FinalizeManager, which also stops the last On event.
 */
using UnityEngine;
using Zenject;
using System;
using VehicleDynamics;

namespace TellaDor.Services.Audio.Managers
{
    public class BlinkersAudioManager : BaseAudioManager
    {

        [Inject]
        private IVehicleService vehicleService;
        [Inject]
        private IInputService inputService;
        [Inject]
        private IDataBusService dataBus;

        private bool activewarning = false;
        private bool activeleftblink = false;
        private bool activerightblink = false;
        private bool servicebrake = false;
        /// <summary>
        /// Holds only the most recent Indicadores_On playing id; FinalizeManager stops it directly.
        /// </summary>
        private PlayingAudioId blinkAudio;
	
        protected override void InitManager()
        {
            // With no data bus bound, nothing subscribes and the manager stays silent.
            if(ObjectUtil.IsNotNull(dataBus)){

            dataBus.SubscribeOnChangeValue(DataBusKey.WarningLights, this.HandleWarning);
            dataBus.SubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, this.HandleLeftBlinkerLights);
            dataBus.SubscribeOnChangeValue(DataBusKey.RightBlinkerLights, this.HandleRightBlinkerLights);
            }
        }

        private void HandleWarning(DataBusObject data)
        {
             if (ObjectUtil.IsNotNull(data))
            {
                // The value is cast to bool only when the id is WarningLights; otherwise the flag
                // keeps its previous value, and the else branch below may still post
                // Indicadores_Off.
                activewarning = data.Id.Equals(DataBusKey.WarningLights) ? (bool)data.Value : activewarning;
                // Trace: warning on with both blinkers off posts On; left on then posts nothing
                // because warning is on; warning off posts nothing because left is on; left off
                // finally posts Off.
                if (activewarning && !activeleftblink && !activerightblink)
                {
                    blinkAudio = PlayEvent(AudioConstants.Event.Indicadores_On.Name, vehicleService.MainVehicle.Model3D);
                }
                else if (!activeleftblink && !activerightblink)
                {
                    PlayEvent(AudioConstants.Event.Indicadores_Off.Name, vehicleService.MainVehicle.Model3D);
                }
            }
        }

        private void HandleLeftBlinkerLights(DataBusObject data)
        {
            if (ObjectUtil.IsNotNull(data))
            {
                activeleftblink = data.Id.Equals(DataBusKey.LeftBlinkerLights) ? (bool)data.Value : activeleftblink;
                if (activeleftblink && !activewarning && !activerightblink)
                {
                    blinkAudio = PlayEvent(AudioConstants.Event.Indicadores_On.Name, vehicleService.MainVehicle.Model3D);
                }
                else if (!activewarning && !activerightblink)
                {
                    PlayEvent(AudioConstants.Event.Indicadores_Off.Name, vehicleService.MainVehicle.Model3D);
                }
            }
        }

        private void HandleRightBlinkerLights(DataBusObject data)
        {
            if (ObjectUtil.IsNotNull(data))
            {
                activerightblink = data.Id.Equals(DataBusKey.RightBlinkerLights) ? (bool)data.Value : activerightblink;
                if (activerightblink && !activewarning && !activeleftblink)
                {
                    blinkAudio = PlayEvent(AudioConstants.Event.Indicadores_On.Name, vehicleService.MainVehicle.Model3D);
                }
                else if (!activewarning && !activeleftblink)
                {
                    PlayEvent(AudioConstants.Event.Indicadores_Off.Name, vehicleService.MainVehicle.Model3D);
                }
            }
        }

        protected override void FinalizeManager()
        {
            // Unsubscribes without the null check InitManager uses, so dataBus must be bound here.
            dataBus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, this.HandleWarning);
            dataBus.UnsubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, this.HandleLeftBlinkerLights);
            dataBus.UnsubscribeOnChangeValue(DataBusKey.RightBlinkerLights, this.HandleRightBlinkerLights);
            if (ObjectUtil.IsNotNull(blinkAudio))
            {
                StopEvent(blinkAudio);
                blinkAudio = null;
            }
            base.FinalizeManager();
        }
    }
}
