using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Handler of the free practice menu (HDES_FreePracticeMenu). Its screen data is the login's
    /// FreePracticeScreenData: each parameter of the practice's exercise template gets a parameter
    /// button in the grid, titled by the parameter data base, showing the chosen value (the
    /// template's at first); a click on it chooses the parameter's next value. The choices are kept
    /// here (ICanStoreParameters); the accept button (HButtonAcceptExerciseAction) has them saved as
    /// the context's exercise parameters before it sends its event. The parameter buttons, accept
    /// and cancel are linked in a loop (up the previous, down the next) and the first parameter is
    /// selected, so the cabin's menu buttons reach them (its accept chooses the next value).
    /// </summary>
    public class HCOM_FreePracticeMenu : AbstractParametersHComponent, ICanStoreParameters
    {
        [Inject]
        private IContextService context;

        [Inject]
        private IConfiguration configuration;

        private HDES_FreePracticeMenu menuDescriptor;

        private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            menuDescriptor = (HDES_FreePracticeMenu)descriptor;
            menuDescriptor.AcceptButton.GetComponent<HButtonAcceptExerciseAction>().ExerciseParametersComponent = this;
        }

        public override void ShowComponent(object screenData)
        {
            Param[] practice = ((FreePracticeScreenData)screenData).ExerciseConfiguration.ExerciseTemplate.Parameters;
            List<Selectable> selectables = new List<Selectable>();
            for (int i = 0; i < practice.Length; i++)
            {
                ExerciseParam param = configuration.SimulationParametersDB.GetParamByID(practice[i].key);
                var button = (HWID_ExerciseParamHUnselectableButton)_guiService.CreateHUDElement(HWID_ExerciseParamHUnselectableButton.ToString(), menuDescriptor.GridGameObject.gameObject);
                button.ParentComponent = this;
                button.ApplyData(param.Title);
                var chosen = new HUDParameterValue { buttonId = i, literal = param.key, value = practice[i].value };
                ShowValue(button, param, chosen);
                button.GetComponent<Button>().onClick.AddListener(() =>
                {
                    int index = Array.FindIndex(param.Values, v => v.Value == chosen.value);
                    chosen.value = param.Values[(index + 1) % param.Values.Length].Value;
                    ShowValue(button, param, chosen);
                });
                selectables.Add(button.GetComponent<Button>());
            }
            selectables.Add(menuDescriptor.AcceptButton);
            selectables.Add(menuDescriptor.CancelButton);
            for (int i = 0; i < selectables.Count; i++)
            {
                selectables[i].navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = selectables[(i + selectables.Count - 1) % selectables.Count], selectOnDown = selectables[(i + 1) % selectables.Count] };
            }
            EventSystem.current.SetSelectedGameObject(selectables[0].gameObject);
        }

        /// <summary>
        /// Shows the chosen value on its button and keeps it.
        /// </summary>
        private void ShowValue(HSelectionButton button, ExerciseParam param, HUDParameterValue chosen)
        {
            ExerciseParamValue value = Array.Find(param.Values, v => v.Value == chosen.value);
            chosen.description = value != null ? value.Title : chosen.value;
            button.SelectionValueLabel.text = "< " + Localization.Get(chosen.description) + " >";
            StoreParameter(chosen.literal, chosen.value);
        }

        public override void SaveParameters()
        {
            context.ValidateParameters(parameters);
        }

        public void StoreParameter(string paramID, string paramValue)
        {
            parameters[paramID] = paramValue;
        }

        public string GetParameter(string paramID)
        {
            string value;
            return parameters.TryGetValue(paramID, out value) ? value : null;
        }
    }
}
