/*
 * Keeps one of three charge viscosity choices highlighted on an instructor HUD panel.
 * InitializeComponent sets the starting highlight from the CHARGE_VISCOSITY exercise parameter
 * held by the injected context service. Clicks on the three selectables, each carrying an
 * HCOM_PI_Value, then move the highlight through OnClickPIButton. Click handlers are attached in
 * ShowComponent and in OnEnable and detached in OnDisable, so the descriptor from
 * InitializeComponent must be set before any of them run.
 */
using UnityEngine;
using TellaDor.Services;
using Zenject;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_PI_ChargeViscosity : InstructorHComponent
    {
        private HDES_PI_ChargeViscosity _chargeViscosityDescriptor;
        [Inject]
        private IContextService _contextService;

        public HCOM_PI_ChargeViscosity()
        {

        }

        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);
            AddHandlers();
        }

        /// <summary>
        /// Hooks one OnClickPIButton to the click event of the HCOM_PI_Value on each of the three
        /// selectables, so a single method works out which button was pressed.
        /// </summary>
        private void AddHandlers()
        {
            _chargeViscosityDescriptor.LowViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            _chargeViscosityDescriptor.MidViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            _chargeViscosityDescriptor.HighViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _chargeViscosityDescriptor = (HDES_PI_ChargeViscosity)descriptor;
            string viscosityValue = string.Empty;
            if (_contextService.CurrentExerciseParameteres.TryGetValue("CHARGE_VISCOSITY", out viscosityValue))
            {
                if (viscosityValue.Equals("HIGH"))
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, true);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, false);
                }
                else if (viscosityValue.Equals("MEDIUM"))
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, true);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, false);
                }
                else if (viscosityValue.Equals("LOW"))
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, true);
                }
            }
        }

        void OnEnable()
        {
            // Before InitializeComponent there is no descriptor to reach the buttons through, so
            // enabling does nothing.
            if (_chargeViscosityDescriptor == null) return;
            OnDisable(); // drops handlers still attached (panel set up while inactive), so none is added twice
            AddHandlers();
        }

        void OnDisable()
        {
            _chargeViscosityDescriptor.LowViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            _chargeViscosityDescriptor.MidViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            _chargeViscosityDescriptor.HighViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            
        }

        void OnClickPIButton(Selectable obj)
        {
     
            // The selectable is matched by reference against the descriptor's three, so null or
            // any other Selectable is ignored. A match leaves exactly one active: for example, a
            // click on MidViscositySelectable turns High and Low off and Mid on.
            if (obj != null)
            {
                if(obj == _chargeViscosityDescriptor.HighViscositySelectable)
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, true);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, false);
                }
                else if (obj == _chargeViscosityDescriptor.MidViscositySelectable)
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, true);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, false);
                }
                else if (obj == _chargeViscosityDescriptor.LowViscositySelectable)
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, true);
                }
            }
        }
    }
}
