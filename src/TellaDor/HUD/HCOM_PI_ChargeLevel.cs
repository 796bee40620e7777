/*
 * Makes five charge-level buttons, matched to weights 0, 0.25, 0.5, 0.75 and 1, act as a
 * single-choice group on the HUD: at most one shows as active. At setup the exercise parameter
 * WEIGHT_CHARGE picks the lit button. When the panel is shown, the same click handler is attached
 * to each button's HCOM_PI_Value. A click lights the clicked button and dims the other four. Only
 * visual state changes in this code; no value is sent anywhere.
 */
using UnityEngine.UI;
using Zenject;
using TellaDor.Services;

namespace TellaDor.HUD
{
    public class HCOM_PI_ChargeLevel : InstructorHComponent
    {
        #region Parameters

        /// <summary>
        /// Assigned in InitializeComponent. ShowComponent, the click handler and OnDestroy all
        /// dereference it, so InitializeComponent must run first.
        /// </summary>
        private HDES_PI_ChargeLevel chargeLevelDescriptor;

        /// <summary>
        /// Filled by Zenject field injection before InitializeComponent reads the exercise
        /// parameters.
        /// </summary>
        [Inject]
        private IContextService _contextService;

        #endregion

        /// <summary>
        /// Every call adds each of the five handlers once more.
        /// </summary>
        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            // ShowComponent adds these handlers and OnDestroy removes them, so closing and opening
            // the panel's category keeps them.
            chargeLevelDescriptor.Charge00Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            chargeLevelDescriptor.Charge25Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            chargeLevelDescriptor.Charge50Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            chargeLevelDescriptor.Charge75Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            chargeLevelDescriptor.Charge100Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
        }

        /// <summary>
        /// WEIGHT_CHARGE is parsed with the invariant culture, so "0.25" needs a dot. Matching uses
        /// exact float equality. "0.5" and "0.50" both light the 50 button, because 0.5 is exact in
        /// binary. "0.3", or a missing key, leaves every button as it was. A string float.Parse
        /// cannot read throws FormatException and ends setup.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            //Save component descriptor
            base.InitializeComponent(screen, descriptor);
            chargeLevelDescriptor = (HDES_PI_ChargeLevel)descriptor;

            string chargeWeight = string.Empty;
            if(_contextService.CurrentExerciseParameteres.TryGetValue("WEIGHT_CHARGE", out chargeWeight))
            {
                if(float.Parse(chargeWeight, System.Globalization.CultureInfo.InvariantCulture) == 0f)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                else if (float.Parse(chargeWeight, System.Globalization.CultureInfo.InvariantCulture) == 0.25f)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                else if (float.Parse(chargeWeight, System.Globalization.CultureInfo.InvariantCulture) == 0.50f)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                else if (float.Parse(chargeWeight, System.Globalization.CultureInfo.InvariantCulture) == 0.75f)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                else if (float.Parse(chargeWeight, System.Globalization.CultureInfo.InvariantCulture) == 1.0f)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, true);
                }
            }
        }

        #region Event functions

        /// <summary>
        /// This function receives the button clicked from the multi button group and applies the corresponding changes.
        /// </summary>
        private void OnClickPIButton(Selectable obj)
        {
            // A null sender, or one that matches none of the five buttons, changes nothing.
            if (obj != null)
            {
                //Checks which is active and sets its PI to active.
                if (obj == chargeLevelDescriptor.Charge00Button)
                {
                    // Each branch lights the clicked button and dims the other four, so exactly
                    // one stays active.
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                else if (obj == chargeLevelDescriptor.Charge25Button)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                else if (obj == chargeLevelDescriptor.Charge50Button)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                else if (obj == chargeLevelDescriptor.Charge75Button)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                else if (obj == chargeLevelDescriptor.Charge100Button)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, true);
                }
            }
        }

        /// <summary>
        /// Relies on InitializeComponent having set the descriptor. Removing a handler that was
        /// never added is a no-op for C# events.
        /// </summary>
        private void OnDestroy()
        {
            chargeLevelDescriptor.Charge00Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            chargeLevelDescriptor.Charge25Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            chargeLevelDescriptor.Charge50Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            chargeLevelDescriptor.Charge75Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            chargeLevelDescriptor.Charge100Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
        }

        #endregion

    }
}
