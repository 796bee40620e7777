using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Slider of the HUD: shows a value from 0 to 1 that the data gives, and raises OnValueSelected
    /// with the value the user leaves it at. While the user holds it the data does not move it.
    /// </summary>
    public class HSlider : HWidget, IPointerDownHandler, IPointerClickHandler
    {
        public Slider slider;

        public event Action<float> OnValueSelected;

        private bool isHeld;

        public float Value
        {
            get { return slider.value; }
        }

        public override void ApplyData(object data)
        {
            RefreshData(data);
        }

        public override void RefreshData(object data)
        {
            if (isHeld || !(data is float))
                return;

            slider.value = (float)data;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isHeld = true;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            isHeld = false;
            if (OnValueSelected != null)
            {
                OnValueSelected(slider.value);
            }
        }
    }
}
