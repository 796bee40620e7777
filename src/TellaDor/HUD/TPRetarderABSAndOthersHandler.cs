/*
 * Drives a truck dashboard panel of warning lamps (traction and stability aids, handbrake,
 * retarder levels, belt, wiper, breakdown icons) from data-bus values, input-button events and
 * wiper events. A visibility gate, engine running or ignition key state 0, decides whether
 * incoming values are drawn or the lamps are forced off. When the key reaches 0 with the engine
 * stopped, a coroutine lights most lamps for two seconds and then DisplayIndicators draws the real
 * values. Stopping the engine or key state -1 cancels that coroutine and clears the panel. Belt,
 * brake, steering and breakdown state are cached in fields so DisplayIndicators can redraw them
 * after the sweep or when the engine starts.
 */
using TellaDor.Services;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics.Breakdown;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Extends TruckPanelHandler, whose base methods fill the sprite dictionary, subscribe to the
    /// bus and apply generic values; the overrides here add the lamps of the
    /// HDES_TP_RetarderAbsAsrOthers descriptor and the engine and key gating.
    /// </summary>
    public class TPRetarderABSAndOthersHandler : TruckPanelHandler
    {
        /// <summary>
        /// Optional dependency: every use is guarded by a null check, and without it the wiper lamp
        /// follows the state argument of DisplayIndicators instead of the wiper status.
        /// </summary>
        [Inject] //Añadida para que le llegue el wiper manager
        private IVehicleWiperManager wiperManager;
        /// <summary>
        /// Used both to read the belt button once at startup and to receive its press and release
        /// events.
        /// </summary>
        [Inject]
        private IInputService inputService;

        /// <summary>
        /// Single active breakdown code read by DisplayIndicators: -1 means none, 0, 1, 2 and 10
        /// are written by OnVehicleBreakdown for wheel misalignment, puncture, suspension failure
        /// and clutch, in that order.
        /// </summary>
        private int currentVehicleBreakdown = -1;
        /// <summary>
        /// Half of the visibility gate tested by ApplyOnPanel, DrawRetarder, OnWiper, BeltEvent and
        /// OnVehicleBreakdown; set only by IsEngineRunning.
        /// </summary>
        private bool _isEngineRunning;
        /// <summary>
        /// Last ignition key value from the bus; 0 while the engine is off starts the lamp sweep,
        /// -1 cancels it, and -1 is also the starting value so the gate is closed until a key event
        /// arrives.
        /// </summary>
        private int _keyState = -1;
        /// <summary>
        /// Cached so DisplayIndicators can restore the service brake lamp after
        /// ForceDisplayIndicators has overwritten it.
        /// </summary>
        private bool serviceBrakeState;
        /// <summary>
        /// Cached for the same reason as serviceBrakeState, for the steering failure lamp.
        /// </summary>
        private bool steeringSystemState;

        /// <summary>
        /// Belt lamp state: true when the belt button is not held, kept up to date even while the
        /// panel is dark so it is correct once the panel lights.
        /// </summary>
        private bool initialStateBelt;

        /// <summary>
        /// Input action id passed to every belt button query and subscription in this class.
        /// </summary>
        private const int actionBelt = 39;

        /// <summary>
        /// Updated by SetVehicleGraphic; when true, ApplyOnPanel drops IsTrailerBrake updates.
        /// </summary>
        private bool _isBus = false;

        /// <summary>
        /// Descriptor holding all lamp images; assigned in InitializeComponent and dereferenced by
        /// nearly every method, so it must be set before the bus is subscribed.
        /// </summary>
        private HDES_TP_RetarderAbsAsrOthers _descRetarderAbsAsrOthers;

        /// <summary>
        /// Handle of the running InitialAnimation, kept so that key state -1 or an engine stop can
        /// cancel it through coroutineService.
        /// </summary>
        IEnumerator<float> coroutine;

        /// <summary>
        /// Runs as an injection method once the fields are injected, so inputService is already
        /// assigned here.
        /// </summary>
        [Inject]
        private void Initialization()
        {
            // The belt button can only be read once the input service is ready, so the first read
            // is deferred to its ready event when needed.
            if (!inputService.IsServiceReady)
            {
                inputService.OnServiceReady += (service) =>
                {
                    // Negated button state: a released belt button gives true, which lights the
                    // belt lamp in DisplayIndicators.
                    initialStateBelt = !inputService.GetButton(actionBelt);
                };
            }
            else
            {
                initialStateBelt = !inputService.GetButton(actionBelt);
            }
        }

        /// <summary>
        /// Registers each lamp image under its bus key so the base ApplyOnPanel and the lookups
        /// below can find it by DataBusObject.Id.
        /// </summary>
        protected override void InitDict()
        {
            // Base entries go first; the entries below are added to the same dictionary.
            base.InitDict();
            AddSprite(DataBusKey.HandBrake, _descRetarderAbsAsrOthers.HandBrake);
            AddSprite(DataBusKey.Asr, _descRetarderAbsAsrOthers.ASR);
            AddSprite(DataBusKey.Abs, _descRetarderAbsAsrOthers.ABS);
            AddSprite(DataBusKey.Esp, _descRetarderAbsAsrOthers.ESP);
            AddSprite(DataBusKey.AsrEngaged, _descRetarderAbsAsrOthers.ASREngaged);
            AddSprite(DataBusKey.EspEngaged, _descRetarderAbsAsrOthers.ESPEngaged);
            // DifferentialLock and StopRequested are optional on the descriptor; the same null
            // checks guard their subscriptions, unsubscriptions and drawing, so a key is only
            // subscribed when it has been registered here.
            if (ObjectUtil.IsNotNull(_descRetarderAbsAsrOthers.DifferentialLock))
                AddSprite(DataBusKey.DifferentialLock, _descRetarderAbsAsrOthers.DifferentialLock);
            if (ObjectUtil.IsNotNull(_descRetarderAbsAsrOthers.StopRequested))
                AddSprite(DataBusKey.StopRequested, _descRetarderAbsAsrOthers.StopRequested);
            AddSprite(DataBusKey.TirePressureFailure, _descRetarderAbsAsrOthers.TirePressure);
            AddSprite(DataBusKey.StabilitySensor, _descRetarderAbsAsrOthers.StabilitySensor);
        }

        /// <summary>
        /// The descriptor is fetched before the base call so it is already set if base
        /// initialization reaches InitDict or SubscribeToBus, both of which dereference it.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descRetarderAbsAsrOthers = GetComponent<HDES_TP_RetarderAbsAsrOthers>();
            base.InitializeComponent(screen, descriptor);
        }

        /// <summary>
        /// Every subscription here has a matching removal in UnsubscribeToBus under the same
        /// conditions, so a change to one list must be made to the other.
        /// </summary>
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            // The lamp keys share ApplyOnPanel, which applies the visibility gate and the inverted
            // handling of ABS, ASR and ESP.
            databus.SubscribeOnChangeValue(DataBusKey.Asr, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.Abs, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.Esp, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.AsrEngaged, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.EspEngaged, ApplyOnPanel);
            // Retarder carries a level count rather than an on/off flag, so it goes to
            // DrawRetarder instead of ApplyOnPanel.
            databus.SubscribeOnChangeValue(DataBusKey.Retarder, DrawRetarder);

            if (ObjectUtil.IsNotNull(_descRetarderAbsAsrOthers.DifferentialLock))
                databus.SubscribeOnChangeValue(DataBusKey.DifferentialLock, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descRetarderAbsAsrOthers.StopRequested))
                databus.SubscribeOnChangeValue(DataBusKey.StopRequested, ApplyOnPanel);

            databus.SubscribeOnChangeValue(DataBusKey.TirePressureFailure, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.StabilitySensor, ApplyOnPanel);

            if (ObjectUtil.IsNotNull(wiperManager))
            {
                wiperManager.OnPlayWiper += OnWiper;
                wiperManager.OnStopWiper += OnStopWiper;
            }

            // Pressed and released both call BeltEvent, which rereads the current button state
            // rather than inferring it from the event kind.
            inputService.SubscribeButtonPressed(BeltEvent, actionBelt);
            inputService.SubscribeButtonReleased(BeltEvent, actionBelt);

            // These two handlers update the fields that make up the visibility gate and start or
            // stop the lamp sweep.
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);

            // Subscribed on write rather than on change, so each breakdown report reaches
            // OnVehicleBreakdown even if the stored value is unchanged.
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.SubscribeOnChangeValue(DataBusKey.VehicleStaticInfo, SetVehicleGraphic);
        }

        /// <summary>
        /// Mirrors SubscribeToBus; handlers are removed with the same delegates and the same
        /// optional-element checks.
        /// </summary>
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.Asr, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.Abs, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.Esp, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.AsrEngaged, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.EspEngaged, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.Retarder, DrawRetarder);
            if (ObjectUtil.IsNotNull(_descRetarderAbsAsrOthers.DifferentialLock))
                databus.UnsubscribeOnChangeValue(DataBusKey.DifferentialLock, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descRetarderAbsAsrOthers.StopRequested))
                databus.UnsubscribeOnChangeValue(DataBusKey.StopRequested, ApplyOnPanel);

            databus.UnsubscribeOnChangeValue(DataBusKey.TirePressureFailure, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.StabilitySensor, ApplyOnPanel);

            if (ObjectUtil.IsNotNull(wiperManager))
            {
                wiperManager.OnPlayWiper -= OnWiper;
                wiperManager.OnStopWiper -= OnStopWiper;
            }

            inputService.UnsubscribeButtonPressed(BeltEvent, actionBelt);
            inputService.UnsubscribeButtonReleased(BeltEvent, actionBelt);

            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);

            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.UnsubscribeOnChangeValue(DataBusKey.VehicleStaticInfo, SetVehicleGraphic);
        }

        /// <summary>
        /// Sets the vehicle type and then puts the panel in its engine-off, all-dark state before
        /// any bus change arrives.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            // Entry 0 of the vehicle database is the fallback passed to GetValue when the bus
            // holds no VehicleStaticInfo yet.
            var userVehicleHelper = vehicledb.GetById(0);
            SetVehicleGraphic(new DataBusObject(DataBusKey.VehicleStaticInfo, GetValue(DataBusKey.VehicleStaticInfo, userVehicleHelper)));

            //Inicialmente forzamos que el motor está apagado.
            IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
            // IsEngineRunning(false) has already cleared the lamps; this call also darkens
            // TirePressure and the breakdown icons, the same as the else branch there.
            ForceDisplayIndicators(false);
        }

        /// <summary>
        /// With the gate open, ABS, ASR and ESP are drawn inverted and everything else goes to the
        /// base method; with it closed, every image registered for the key is hidden.
        /// </summary>
        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            //Si el motor esta encendido o Estamos en animacion del encendido
            if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
            {
                // For these three keys a true value hides the lamp and false shows it, the same
                // inversion DisplayIndicators uses.
                if (dataBusObject.Id.Equals(DataBusKey.Abs) || dataBusObject.Id.Equals(DataBusKey.Asr) || dataBusObject.Id.Equals(DataBusKey.Esp))
                {
                    foreach (Image sprite in sprites[dataBusObject.Id])
                    {
                        SetActive(sprite, !(bool)dataBusObject.Value);
                    }
                }
                else
                {
                    // Equivalent to !(_isBus && Id == IsTrailerBrake): only a trailer brake update
                    // on a bus is dropped, every other key reaches the base.
                    if (!_isBus || _isBus && !dataBusObject.Id.Equals(DataBusKey.IsTrailerBrake))
                    {
                        base.ApplyOnPanel(dataBusObject);
                    }
                }
            }
            else
            { 
                //Si el motor esta apagado y no estamos en animacion del encendido no se mira el databus y se apaga lo que nos llegue
                foreach (Image sprite in sprites[dataBusObject.Id])
                {
                    SetActive(sprite, false);
                }
            }
        }

        /// <summary>
        /// Example: key 0 with the engine off starts a two-second sweep; key -1 stops it and
        /// darkens the panel; any other value only updates _keyState.
        /// </summary>
        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            _keyState = (int)dataBusObject.Value;

            if (_keyState == 0 && !_isEngineRunning)
            {
                // The handle is stored so a later key -1 or engine stop can cancel this sweep.
                coroutine = coroutineService.StartCoroutine(this, InitialAnimation(2));
            }
            else if (_keyState == -1)
            {
                coroutineService.StopCoroutine(this, coroutine);
                ForceDisplayIndicators(false);
            }
        }

        /// <summary>
        /// Because _keyState is 0 when this starts, the gate is open and DrawRetarder shows all
        /// five levels during the sweep.
        /// </summary>
        private IEnumerator<float> InitialAnimation(float seconds)
        {
            // Lights the test lamps at once; the breakdown icons and TirePressure stay off, as
            // ForceDisplayIndicators always clears them.
            ForceDisplayIndicators(true);

            // Waits the given number of seconds, two when started from IndicatorsAnimation.
            yield return CoroutineUtils.WaitForSeconds(seconds);

            // After the wait, real bus values replace the forced pattern, with false as the
            // fallback for keys that have no value.
            DisplayIndicators(false);
        }

        /// <summary>
        /// Starting the engine redraws real values from the bus; stopping it cancels any sweep and
        /// forces all lamps off.
        /// </summary>
        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
            if (!_isEngineRunning)
            {
                // Cancels the sweep first so it cannot relight the lamps after they are cleared
                // below.
                coroutineService.StopCoroutine(this, coroutine);
                ForceDisplayIndicators(false);
            }
            else
            {
                DisplayIndicators(false);
            }
        }

        /// <summary>
        /// Draws every lamp from current bus values and cached fields; state is passed as the
        /// GetValue default for bus keys and, without a wiper manager, used directly for the wiper
        /// lamp.
        /// </summary>
        private void DisplayIndicators(bool state)
        {
            // ASR, ABS and ESP are negated to match ApplyOnPanel, so a true bus value hides the
            // lamp.
            SetActive(_descRetarderAbsAsrOthers.ASR, !GetValue(DataBusKey.Asr, state));
            SetActive(_descRetarderAbsAsrOthers.HandBrake, GetValue(DataBusKey.HandBrake, state));
            SetActive(_descRetarderAbsAsrOthers.ABS, !GetValue(DataBusKey.Abs, state));
            SetActive(_descRetarderAbsAsrOthers.ESP, !GetValue(DataBusKey.Esp, state));
            // The engaged lamps always start dark here and are lit later only by their own bus
            // updates.
            SetActive(_descRetarderAbsAsrOthers.ASREngaged, false);
            SetActive(_descRetarderAbsAsrOthers.ESPEngaged, false);
            // Goes through DrawRetarder so the gate and the level thresholds are applied, with 0
            // levels when the key has no value.
            DrawRetarder(new DataBusObject(DataBusKey.Retarder, GetValue(DataBusKey.Retarder, 0)));
            if (ObjectUtil.IsNotNull(_descRetarderAbsAsrOthers.DifferentialLock))
                SetActive(_descRetarderAbsAsrOthers.DifferentialLock, GetValue(DataBusKey.DifferentialLock, state));
            if (ObjectUtil.IsNotNull(_descRetarderAbsAsrOthers.StopRequested))
                SetActive(_descRetarderAbsAsrOthers.StopRequested, GetValue(DataBusKey.StopRequested, state));
            SetActive(_descRetarderAbsAsrOthers.TirePressure, GetValue(DataBusKey.TirePressureFailure, state));
            SetActive(_descRetarderAbsAsrOthers.StabilitySensor, GetValue(DataBusKey.StabilitySensor, state));
            // Uses the cached belt state rather than the bus, since the belt comes from the input
            // service.
            SetActive(_descRetarderAbsAsrOthers.Belt, initialStateBelt);
            if (ObjectUtil.IsNotNull(wiperManager))
            { 
                // The wiper lamp is on when the manager reports a status above 0.
                SetActive(_descRetarderAbsAsrOthers.Wiper, wiperManager.GetWiperStatus() > 0);
            }
            else
            {
                SetActive(_descRetarderAbsAsrOthers.Wiper, state);
            }
            SetActive(_descRetarderAbsAsrOthers.AdditionalInfoFrame, true);

            // Restores the two failure lamps from fields, because the forced sweep set them to its
            // own state.
            SetActive(_descRetarderAbsAsrOthers.ServiceBrake, serviceBrakeState);
            SetActive(_descRetarderAbsAsrOthers.SteeringSystemFailure, steeringSystemState);

            // Redraws the single cached breakdown so at most one of the four icons is shown; -1 or
            // any unlisted code clears them all.
            switch (currentVehicleBreakdown)
            {
                // Code 0 is written for wheel misalignment, so only that icon is shown.
                case 0:
                    SetActive(_descRetarderAbsAsrOthers.Puncture, false);
                    SetActive(_descRetarderAbsAsrOthers.SuspensionFailure, false);
                    SetActive(_descRetarderAbsAsrOthers.ClutchBroken, false);
                    SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment, true);
                    break;
                // Code 1 is written for a puncture.
                case 1:
                    SetActive(_descRetarderAbsAsrOthers.Puncture, true);
                    SetActive(_descRetarderAbsAsrOthers.SuspensionFailure, false);
                    SetActive(_descRetarderAbsAsrOthers.ClutchBroken, false);
                    SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment, false);
                    break;
                // Code 10 is written for a broken clutch.
                case 10:
                    SetActive(_descRetarderAbsAsrOthers.Puncture, false);
                    SetActive(_descRetarderAbsAsrOthers.SuspensionFailure, false);
                    SetActive(_descRetarderAbsAsrOthers.ClutchBroken, true);
                    SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment, false);
                    break;
                // Code 2 is written for a suspension failure.
                case 2:
                    SetActive(_descRetarderAbsAsrOthers.Puncture, false);
                    SetActive(_descRetarderAbsAsrOthers.SuspensionFailure, true);
                    SetActive(_descRetarderAbsAsrOthers.ClutchBroken, false);
                    SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment, false);
                    break;
                default:
                    SetActive(_descRetarderAbsAsrOthers.Puncture, false);
                    SetActive(_descRetarderAbsAsrOthers.SuspensionFailure, false);
                    SetActive(_descRetarderAbsAsrOthers.ClutchBroken, false);
                    SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment, false);
                    break;
            }
        }

        /// <summary>
        /// Sets all lamps to one pattern regardless of bus values; used for the startup sweep with
        /// true and for clearing the panel with false.
        /// </summary>
        private void ForceDisplayIndicators(bool state)
        {
            SetActive(_descRetarderAbsAsrOthers.ASR, state);
            SetActive(_descRetarderAbsAsrOthers.HandBrake, state);
            SetActive(_descRetarderAbsAsrOthers.ABS, state);
            SetActive(_descRetarderAbsAsrOthers.ESP, state);
            SetActive(_descRetarderAbsAsrOthers.ASREngaged, false);
            SetActive(_descRetarderAbsAsrOthers.ESPEngaged, false);
            // Passing 5 lights all five retarder levels, but DrawRetarder still applies the gate,
            // so with the gate closed it stays dark either way.
            DrawRetarder(new DataBusObject(DataBusKey.Retarder, state ? 5 : 0));
            if (ObjectUtil.IsNotNull(_descRetarderAbsAsrOthers.DifferentialLock))
                SetActive(_descRetarderAbsAsrOthers.DifferentialLock, state);
            if (ObjectUtil.IsNotNull(_descRetarderAbsAsrOthers.StopRequested))
                SetActive(_descRetarderAbsAsrOthers.StopRequested, state);
            // TirePressure is not part of this pattern; it is forced off below together with the
            // breakdown icons.
            SetActive(_descRetarderAbsAsrOthers.StabilitySensor, state);
            SetActive(_descRetarderAbsAsrOthers.Belt, state);
            SetActive(_descRetarderAbsAsrOthers.Wiper, state);
            SetActive(_descRetarderAbsAsrOthers.AdditionalInfoFrame, state);

            SetActive(_descRetarderAbsAsrOthers.ServiceBrake, state);
            SetActive(_descRetarderAbsAsrOthers.SteeringSystemFailure, state);

            // These icons never light during the sweep, so only a real breakdown or tire pressure
            // update can show them.
            SetActive(_descRetarderAbsAsrOthers.Puncture, false);
            SetActive(_descRetarderAbsAsrOthers.SuspensionFailure, false);
            SetActive(_descRetarderAbsAsrOthers.ClutchBroken, false);
            SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment, false);
            SetActive(_descRetarderAbsAsrOthers.TirePressure, false);
        }

        /// <summary>
        /// Shows the logo and levels as a bar: level i, counted from 0, is lit when the value is
        /// above i.
        /// </summary>
        private void DrawRetarder(DataBusObject dataBusObject)
        {
            //Si no esta activo el Check de si estamos en una animacion que haga visible estos elementos, que siempre este off
            if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
            {
                // Example: a value of 3 lights the logo and levels 0, 1 and 2 and hides levels 3
                // and 4; 0 or a negative value hides all of them.
                var retarder = (int)dataBusObject.Value;
                // The logo is optional on the descriptor, so it is only set when present.
                if (ObjectUtil.IsNotNull(_descRetarderAbsAsrOthers.RetarderLogo))
                {
                    SetActive(_descRetarderAbsAsrOthers.RetarderLogo, retarder >= 1);
                }

                // A non-empty array is indexed from 0 through 4, so it must hold at least five
                // images.
                if (_descRetarderAbsAsrOthers.RetarderLevels.Length > 0)
                {
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[0], retarder >= 1);
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[1], retarder >= 2);
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[2], retarder >= 3);
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[3], retarder >= 4);
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[4], retarder >= 5);
                }
            }
            else
            {
                if (ObjectUtil.IsNotNull(_descRetarderAbsAsrOthers.RetarderLogo))
                {
                    SetActive(_descRetarderAbsAsrOthers.RetarderLogo, false);
                }

                // Same five-element expectation as the branch above.
                if (_descRetarderAbsAsrOthers.RetarderLevels.Length > 0)
                {
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[0], false);
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[1], false);
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[2], false);
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[3], false);
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[4], false);
                }
            }
        }

        /// <summary>
        /// Values that are not a UserVehicleHelper leave _isBus unchanged.
        /// </summary>
        private void SetVehicleGraphic(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is VehicleDatabase.UserVehicleHelper userVehicle)
            {
                //Si el vehiculo es un bus
                _isBus = userVehicle.IsBus();
            }
        }

        /// <summary>
        /// The lamp is only lit while the gate is open; when it is closed the wiper start is
        /// ignored.
        /// </summary>
        private void OnWiper(Animator animation)
        {
            //Si el motor esta encendido o si estamos en una animacion mostramos los iconos
            if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
            {
                SetActive(_descRetarderAbsAsrOthers.Wiper, true);
            }
        }

        /// <summary>
        /// Hidden without checking the gate, since hiding is correct in every state.
        /// </summary>
        private void OnStopWiper()
        {
            SetActive(_descRetarderAbsAsrOthers.Wiper, false);
        }

        /// <summary>
        /// Both branches refresh initialStateBelt from the live button so DisplayIndicators draws
        /// the right value later; they differ only in whether the lamp shows it.
        /// </summary>
        private void BeltEvent(InputEventData inputEventData)
        {
            //Si el motor esta encendido actualizamos el valor del cinturon y mostramos en el panel
            if (_isEngineRunning || _keyState == 0 && !_isEngineRunning)
            {
                initialStateBelt = !inputService.GetButton(inputEventData.GetActionId());
                SetActive(_descRetarderAbsAsrOthers.Belt, initialStateBelt);
            }
            else //Si el motor está apagado mostramos el valor del cinturon en Off pero en secreto actualizamos el estado del cinturon
            {
                SetActive(_descRetarderAbsAsrOthers.Belt, false);
                initialStateBelt = !inputService.GetButton(inputEventData.GetActionId());
            }
        }

        /// <summary>
        /// Breakdowns arrive as Breakdown objects; values of other types are ignored.
        /// </summary>
        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is Breakdown breakdown)
            {
                // For the four icon breakdowns, setting one records its code and hides the other
                // three icons; clearing any of them sets the code to -1, whichever code was
                // stored.
                var state = breakdown.IsBrokenDown;
                switch (breakdown.Id)
                {
                    // Stored code 0 matches the case 0 branch of DisplayIndicators.
                    case Id.WheelMisalignment:
                        if (state)
                            currentVehicleBreakdown = 0;
                        else
                            currentVehicleBreakdown = -1;
                        //Si el motor esta encendido o si estamos en una animacion mostramos los iconos
                        if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
                        { 
                            // The icon is only drawn while the gate is open; otherwise only the
                            // code is stored and DisplayIndicators shows it once the panel lights.
                            SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment, state);
                            if (state)
                            {
                                SetActive(_descRetarderAbsAsrOthers.Puncture, false);
                                SetActive(_descRetarderAbsAsrOthers.SuspensionFailure, false);
                                SetActive(_descRetarderAbsAsrOthers.ClutchBroken, false);
                            }
                        }
                        break;
                    // Stored code 1 matches the case 1 branch of DisplayIndicators.
                    case Id.Puncture:
                        if (state)
                            currentVehicleBreakdown = 1;
                        else
                            currentVehicleBreakdown = -1;
                        //Si el motor esta encendido o si estamos en una animacion mostramos los iconos
                        if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
                        { 
                            SetActive(_descRetarderAbsAsrOthers.Puncture, state);
                            if (state)
                            {
                                SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment, false);
                                SetActive(_descRetarderAbsAsrOthers.SuspensionFailure, false);
                                SetActive(_descRetarderAbsAsrOthers.ClutchBroken, false);
                            }
                        }
                        break;
                    // Stored code 2 matches the case 2 branch of DisplayIndicators.
                    case Id.SuspensionFailure:
                        if (state)
                            currentVehicleBreakdown = 2;
                        else
                            currentVehicleBreakdown = -1;
                        //Si el motor esta encendido o si estamos en una animacion mostramos los iconos
                        if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
                        { 
                            SetActive(_descRetarderAbsAsrOthers.SuspensionFailure, state);
                            if (state)
                            {
                                SetActive(_descRetarderAbsAsrOthers.Puncture, false);
                                SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment, false);
                                SetActive(_descRetarderAbsAsrOthers.ClutchBroken, false);
                            }
                        }
                        break;
                    // Stored code 10 matches the case 10 branch of DisplayIndicators.
                    case Id.ClutchBroken:
                        if (state)
                            currentVehicleBreakdown = 10;
                        else
                            currentVehicleBreakdown = -1;
                        //Si el motor esta encendido o si estamos en una animacion mostramos los iconos
                        if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
                        { 
                            SetActive(_descRetarderAbsAsrOthers.ClutchBroken, state);
                            if (state)
                            {
                                SetActive(_descRetarderAbsAsrOthers.Puncture, false);
                                SetActive(_descRetarderAbsAsrOthers.SuspensionFailure, false);
                                SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment, false);
                            }
                        }
                        break;
                    // Brake and steering failures are independent of the single breakdown code and
                    // are drawn at once without checking the gate; the cached value is what
                    // DisplayIndicators restores.
                    case Id.BrakeFailure:
                        serviceBrakeState = state;
                        SetActive(_descRetarderAbsAsrOthers.ServiceBrake, state);
                        break;
                    case Id.SteeringBroken:
                        steeringSystemState = state;
                        SetActive(_descRetarderAbsAsrOthers.SteeringSystemFailure, state);
                        break;
                    // Other breakdown ids change nothing on this panel.
                    default:
                        break;
                }
            }
        }
    }
}
