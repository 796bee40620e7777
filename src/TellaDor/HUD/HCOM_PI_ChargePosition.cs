/*
 * Makes three independent single-choice groups of HUD buttons for charge position. The
 * longitudinal axis has front, center and back; the lateral axis has left, center and right; the
 * vertical axis has top, uniform and bottom. Setup reads POSITION_CHARGE, LAT_POSITION_CHARGE and
 * VERT_POSITION_CHARGE from the exercise parameters and lights the matching button on each axis.
 * One click handler serves all nine buttons, and a click only relights buttons on the clicked
 * button's axis. Handlers are attached in ShowComponent and OnEnable and removed in OnDisable.
 * OnEnable removes them before adding, so re-enabling does not stack them.
 */
using UnityEngine.UI;
using Zenject;
using TellaDor.Services;

namespace TellaDor.HUD
{
    public class HCOM_PI_ChargePosition : InstructorHComponent
    {
        #region Parameters

        /// <summary>
        /// Assigned in InitializeComponent. OnEnable returns early while it is null, since the
        /// buttons are reached through it.
        /// </summary>
        private HDES_PI_ChargePosition chargePositionDescriptor;

        /// <summary>
        /// Filled by Zenject field injection before InitializeComponent reads the three position
        /// parameters.
        /// </summary>
        [Inject]
        private IContextService _contextService;

        #endregion

        #region Event functions

        /// <summary>
        /// This function receives the button clicked from the multi button group and applies the corresponding changes.
        /// </summary>
        private void OnClickPIButton(Selectable obj)
        {
            // A null sender, or one that matches none of the nine buttons, changes nothing.
            if (obj != null)
            {
                //Checks which is active and sets its PI to active.
                if (obj == chargePositionDescriptor.LongitudinalChargeFrontalButton)
                {
                    // Longitudinal axis: the clicked button is lit and the other two are dimmed.
                    // Lateral and vertical buttons are untouched.
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeFrontalButton, true);
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeCenterButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeBackButton, false);
                }
                else if (obj == chargePositionDescriptor.LongitudinalChargeCenterButton)
                {
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeFrontalButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeCenterButton, true);
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeBackButton, false);
                }
                else if (obj == chargePositionDescriptor.LongitudinalChargeBackButton)
                {
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeFrontalButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeCenterButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeBackButton, true);
                }
                else if (obj == chargePositionDescriptor.LateralChargeLeftButton)
                {
                    // Lateral axis: a click here leaves the longitudinal and vertical choices as
                    // they were.
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeLeftButton, true);
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeCenterButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeRightButton, false);
                }
                else if (obj == chargePositionDescriptor.LateralChargeCenterButton)
                {
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeLeftButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeCenterButton, true);
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeRightButton, false);
                }
                else if (obj == chargePositionDescriptor.LateralChargeRightButton)
                {
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeLeftButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeCenterButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeRightButton, true);
                }
                else if (obj == chargePositionDescriptor.VerticalChargeTopButton)
                {
                    // Vertical axis: it uses "uniform" where the other two axes use a center
                    // button.
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeTopButton, true);
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeUniformButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeBottomButton, false);
                }
                else if (obj == chargePositionDescriptor.VerticalChargeUniformButton)
                {
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeTopButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeUniformButton, true);
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeBottomButton, false);
                }
                else if (obj == chargePositionDescriptor.VerticalChargeBottomButton)
                {
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeTopButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeUniformButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeBottomButton, true);
                }
            }
        }

        #endregion

        /// <summary>
        /// Attaches all nine handlers through AddHandlers each time the panel is shown.
        /// </summary>
        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);
            AddHandlers();
        }

        /// <summary>
        /// Subscribes the same method to all nine buttons. OnClickPIButton tells them apart by
        /// comparing the sender with each descriptor reference.
        /// </summary>
        private void AddHandlers()
        {
            chargePositionDescriptor.LongitudinalChargeFrontalButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            chargePositionDescriptor.LongitudinalChargeCenterButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            chargePositionDescriptor.LongitudinalChargeBackButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;

            chargePositionDescriptor.LateralChargeRightButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            chargePositionDescriptor.LateralChargeCenterButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            chargePositionDescriptor.LateralChargeLeftButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;

            chargePositionDescriptor.VerticalChargeTopButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            chargePositionDescriptor.VerticalChargeUniformButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            chargePositionDescriptor.VerticalChargeBottomButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
        }

        /// <summary>
        /// Each axis is read separately, and the same out variable is reused for all three lookups.
        /// Matching is exact and case-sensitive: "FRONT", "MIDDLE", "BACK" on the longitudinal axis
        /// and "LEFT", "MIDDLE", "RIGHT" on the lateral axis, so "MIDDLE" selects a center button
        /// on both. The vertical axis takes "TOP", "UNIFORM" and "BOTTOM". A missing key or another
        /// value, such as "front", leaves that axis as it was.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            //Save component descriptor
            base.InitializeComponent(screen, descriptor);
            chargePositionDescriptor = (HDES_PI_ChargePosition)descriptor;
           
            string chargePosition = string.Empty;
            if(_contextService.CurrentExerciseParameteres.TryGetValue("POSITION_CHARGE", out chargePosition))
            {
                switch(chargePosition)
                {
                    case "FRONT":
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeFrontalButton, true);
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeCenterButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeBackButton, false);
                        break;
                    case "MIDDLE":
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeFrontalButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeCenterButton, true);
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeBackButton, false);
                        break;
                    case "BACK":
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeFrontalButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeCenterButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeBackButton, true);
                        break;
                }
            }
            if(_contextService.CurrentExerciseParameteres.TryGetValue("LAT_POSITION_CHARGE", out chargePosition))
            {
                switch (chargePosition)
                {
                    case "LEFT":
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeLeftButton, true);
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeCenterButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeRightButton, false);
                        break;
                    case "MIDDLE":
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeLeftButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeCenterButton, true);
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeRightButton, false);
                        break;
                    case "RIGHT":
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeLeftButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeCenterButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeRightButton, true);
                        break;
                }
            }
            if(_contextService.CurrentExerciseParameteres.TryGetValue("VERT_POSITION_CHARGE", out chargePosition))
            {
                switch (chargePosition)
                {
                    case "TOP":
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeTopButton, true);
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeUniformButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeBottomButton, false);
                        break;
                    case "UNIFORM":
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeTopButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeUniformButton, true);
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeBottomButton, false);
                        break;
                    case "BOTTOM":
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeTopButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeUniformButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeBottomButton, true);
                        break;
                }
            }
            
        }

        private void OnEnable()
        {
            // Unity can call OnEnable before InitializeComponent, when there are no buttons to
            // reach yet.
            if (chargePositionDescriptor == null) return;
            OnDisable(); // drops handlers still attached (panel set up while inactive), so none is added twice
            AddHandlers();
        }

        /// <summary>
        /// Removes one subscription per button. OnEnable also calls it, and removing a handler that
        /// is not attached has no effect on a C# event.
        /// </summary>
        private void OnDisable()
        {
            chargePositionDescriptor.LongitudinalChargeFrontalButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            chargePositionDescriptor.LongitudinalChargeCenterButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            chargePositionDescriptor.LongitudinalChargeBackButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;

            chargePositionDescriptor.LateralChargeRightButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            chargePositionDescriptor.LateralChargeCenterButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            chargePositionDescriptor.LateralChargeLeftButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;

            chargePositionDescriptor.VerticalChargeTopButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            chargePositionDescriptor.VerticalChargeUniformButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            chargePositionDescriptor.VerticalChargeBottomButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
        }
    }
}
