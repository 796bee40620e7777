using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Widget over the Slider of its object: the data applied to it is the value to show.
    /// </summary>
    public class HSlider : HWidget
    {
        public override void ApplyData(object data)
        {
            if (data is float)
            {
                GetComponent<Slider>().value = (float)data;
            }
        }

        public override void RefreshData(object data)
        {
            ApplyData(data);
        }
    }
}
