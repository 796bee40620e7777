using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.HUD.DataObject;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Handler of the ID-digit entry form (HDES_CPFDigits). Its screen data is the login FSM's
    /// CPFScreenData. The grid holds the digit keys (HUD_E_CPFDigit, each named after its digit,
    /// the last one lastNumberButton); a key's click adds its digit to the number, shown in the
    /// form's title. Once the number has the product's CPFDigits digits it is read: it goes into
    /// the login FSM's string the screen data names and the screen data's event is sent. The
    /// cancel button sends CPFCancelReadEventName. The keys and the cancel button are linked in a
    /// loop (left and up the previous, right and down the next) and the first key is selected, so
    /// the cabin's menu buttons type the number.
    /// </summary>
    public class HCOM_CPFDigits : AbstractHComponent
    {
        [Inject]
        private IConfiguration configuration;

        [Inject]
        private ProductFsmFactory fsmFactory;

        private HDES_CPFDigits digitsDescriptor;

        private string number = "";

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            digitsDescriptor = (HDES_CPFDigits)descriptor;
        }

        public override void ShowComponent(object screenData)
        {
            CPFScreenData data = (CPFScreenData)screenData;
            PlayMakerFSM loginFsm = fsmFactory.CreateLoginFsm().GetComponent<PlayMakerFSM>();
            List<Selectable> keys = new List<Selectable>();
            foreach (HUD_E_CPFDigit key in digitsDescriptor.grid.GetComponentsInChildren<HUD_E_CPFDigit>())
            {
                string digit = key.name;
                key.onClick.AddListener(() =>
                {
                    number += digit;
                    digitsDescriptor.formTitle.text = number;
                    if (number.Length == configuration.ProductModel.CPFDigits)
                    {
                        loginFsm.FsmVariables.GetFsmString(data.CpfStringContainer).Value = number;
                        loginFsm.SendEvent(data.CpfReadFsmEventName);
                    }
                });
                keys.Add(key);
            }
            digitsDescriptor.cancelButton.GetComponent<Button>().onClick.AddListener(() => loginFsm.SendEvent(digitsDescriptor.CPFCancelReadEventName));
            keys.Add(digitsDescriptor.cancelButton);
            for (int i = 0; i < keys.Count; i++)
            {
                Selectable previous = keys[(i + keys.Count - 1) % keys.Count];
                Selectable next = keys[(i + 1) % keys.Count];
                keys[i].navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnLeft = previous, selectOnUp = previous, selectOnRight = next, selectOnDown = next };
            }
            EventSystem.current.SetSelectedGameObject(keys[0].gameObject);
        }
    }
}
