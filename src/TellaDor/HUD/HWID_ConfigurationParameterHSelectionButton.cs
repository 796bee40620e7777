/*
 * Shows one ConfigurationParam as a left/right selector and reports changes through eventHUB.
 * ApplyData resets the value index to 0 and calls SetValues, which publishes the parameter, sets
 * the localized title and object name, then shows the first value. Left and right moves step
 * through the values with wraparound; each step relabels, writes the value to the parent when the
 * parent implements ICanStoreParameters, and publishes it. Selecting republishes the parameter and
 * its value, and clicking runs the parameter's ButtonAction, where "0" signals a simulator FSM
 * made at injection time and closes the app.
 */
using System;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HWID_ConfigurationParameterHSelectionButton : HSelectionButton
    {
        [Inject]
        protected Services.IContextService _context;
        [Inject]
        ICoroutineService coroutineService;
        [Inject]
        ProductFsmFactory playmakerFSMGameObject;

        [Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
        public string[] ListenParametersIDs;

        ConfigurationParam currentParameter;
        ConfigurationParamValue currentParameterValue;
        /// <summary>
        /// Index into currentParameter.Values of the value on show; ApplyData sets it to 0 and the
        /// arrow methods move it.
        /// </summary>
        int currentParamIndex;

        protected bool _canStoreParams;
        protected ICanStoreParameters _storeParams;

        AbstractHComponent _ParentComponent;
        public override AbstractHComponent ParentComponent
        {
            get
            {
                return _ParentComponent;
            }
            set
            {
                _ParentComponent = value;

                // The as cast yields null for a parent that lacks ICanStoreParameters, so every
                // assignment refreshes both the store reference and the flag; storing happens only
                // after this setter has run with a capable parent.
                _storeParams = value as ICanStoreParameters;
                _canStoreParams = _storeParams != null;

                if (!_canStoreParams)
                {
                    logger.Log("HWID_ConfigurationParameterHSelectionButton cannot store parameters. Parent component doesn't implement ICanStoreParameters");
                }
            }
        }
        PlayMakerFSM simFSM;

        /// <summary>
        /// Zenject calls this [Inject] method after filling the injected fields, so the factory is
        /// ready here; each button instance makes its own call to CreateSimulatorFsm.
        /// </summary>
        [Inject]
        protected void Initialize()
        {
            GameObject fsmGameObject = playmakerFSMGameObject.CreateSimulatorFsm();
            simFSM = fsmGameObject.GetComponent<PlayMakerFSM>();
        }

        public override void ApplyData(object data)
        {
            ConfigurationParam newParam = data as ConfigurationParam;

            // Data of any other type is logged and ignored, and the previously shown parameter
            // stays in place.
            if (newParam == null)
            {
                logger.LogError(logTag, "Component HWID_ConfigurationParameterHSelectionButton doesn't support data type [" + data.GetType().ToString() + "]");
                return;
            }
            // Reset before SetValues so a newly applied parameter always opens on its first value.
            currentParamIndex = 0;
            SetValues(newParam);

        }

        public override void ProcessOnSelect()
        {
            // The parameter is published on every select; its value is published as well only when
            // a store exists, holds a value under this key and the parameter has values.
            eventHUB.Publish<ConfigurationParam>(currentParameter);
            if (_storeParams != null)
            {
                if (_storeParams.GetParameter(currentParameter.key) != null && currentParameter.Values != null && currentParameter.Values.Length > 0)
                {
                    // When the stored value differs from the shown one, the published value is
                    // set to "-1" only while it is published, then restored on this button's
                    // current value object.
                    if (_storeParams.GetParameter(currentParameter.key).Equals(currentParameterValue.Value))
                    {
                        eventHUB.Publish<ConfigurationParamValue>(currentParameterValue);
                    }
                    else
                    {
                        var previousValue = currentParameterValue.Value;
                        currentParameterValue.Value = "-1";
                        eventHUB.Publish<ConfigurationParamValue>(currentParameterValue);
                        currentParameterValue.Value = previousValue;
                    }
                }
            }
            
        }
        public override void ProcessOnClick()
        {
            // A null or empty action makes the click do nothing.
            if (currentParameter.ButtonAction != null &&
                !currentParameter.ButtonAction.Equals(string.Empty)
                )
            {
                switch (currentParameter.ButtonAction)
                {
                    case "0": //EXIT
                        // The Exit event reaches the FSM only when one exists, and always before
                        // AppQuit.CloseApp receives the parameter's Path and Argument.
                        if (ObjectUtil.IsNotNull(simFSM))
                        {
                            simFSM.SendEvent("Exit");
                        }
                        AppQuit.CloseApp(coroutineService, AppQuit.AppRoot(),currentParameter.Path, currentParameter.Argument);
                        break;
                    // Action "1" and every other code are accepted without effect.
                    case "1":
                        break;

                    default:
                        break;
                }

            }
        }

        protected void SetValues(ConfigurationParam td)
        {
            currentParameter = td;

            eventHUB.Publish<ConfigurationParam>(currentParameter);

            ButtonTitle.text = _localization.Get(currentParameter.Title);
            // The object is renamed from the localized title, so a title shown as "Volume" names
            // it "Param_Volume".
            this.gameObject.name = "Param_" + ButtonTitle.text;

            // With no values, the label is left unchanged and nothing is stored or published for a
            // value.
            if (currentParameter.Values != null && currentParameter.Values.Length>0)
            {
                currentParameterValue = td.Values[currentParamIndex];
                SetCurrentParamValue(currentParameterValue);
            }

        }

        void SetCurrentParamValue(ConfigurationParamValue currentTP)
        {
            // A null value, returned by the step methods for an empty list, leaves label, store
            // and events untouched.
            if (currentTP != null)
            {
                SelectionValueLabel.text = "< " + _localization.Get(currentTP.ShowValueAs) + " >";
                if (_storeParams != null)
                {
                    // Only with a store is the value written and kept as currentParameterValue;
                    // without one, arrow moves change the label and published value while
                    // currentParameterValue keeps the one SetValues chose.
                    _storeParams.StoreParameter(currentParameter.key, currentTP.Value);
                    this.currentParameterValue = currentTP;
                }

                eventHUB.Publish<ConfigurationParamValue>(currentTP);
            }
            
        }

        #region SELECTION BUTTON METHODS

        public override void OnMove(AxisEventData eventData)
        {
            // Only horizontal moves change the value; up and down are caught here and do nothing.
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    LeftArrowClick();
                    break;
                case MoveDirection.Right:
                    RightArrowClick();
                    break;
                case MoveDirection.Up:
                    break;
                case MoveDirection.Down:
                    break;
            }
        }

        ConfigurationParamValue NextTeachingPlan()
        {
            if (currentParameter.Values.Length == 0)
                return null;

            // Wraps forward: with 3 values, index 2 becomes (2 + 1) % 3 = 0.
            int newValueIndex = (currentParamIndex + 1) % currentParameter.Values.Length;
            currentParamIndex = newValueIndex;

            return currentParameter.Values[newValueIndex];
        }

        ConfigurationParamValue PreviousTeachingPlan()
        {
            if (currentParameter.Values.Length == 0)
                return null;

            // Adding the length keeps the dividend non-negative, so index 0 of 3 values becomes (0
            // - 1 + 3) % 3 = 2 instead of -1.
            int newValueIndex = (currentParamIndex - 1 + currentParameter.Values.Length) % currentParameter.Values.Length;
            currentParamIndex = newValueIndex;

            return currentParameter.Values[newValueIndex];
        }

        public virtual void LeftArrowClick()
        {
            // Clicks are ignored while this component is disabled or HUDTools.GetActive reports
            // the object inactive.
            if (this.enabled && HUDTools.GetActive(this.gameObject))
            {
                SetCurrentParamValue(PreviousTeachingPlan());
            }
        }

        public virtual void RightArrowClick()
        {
            if (this.enabled && HUDTools.GetActive(this.gameObject))
            {
                SetCurrentParamValue(NextTeachingPlan());
            }
        }

        #endregion

        /// <summary>
        /// Incoming refresh data is ignored; the shown value changes only through ApplyData and the
        /// arrows.
        /// </summary>
        public override void RefreshData(object data)
        {

        }
    }
}
