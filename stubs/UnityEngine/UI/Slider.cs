// Stand-in for Unity's UnityEngine.UI.Slider: a value kept between minValue and maxValue (a range
// change clamps the value again); pressing it moves the value to the pointer's place, left to right.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;

        public float minValue
        {
            get => m_MinValue;
            set
            {
                m_MinValue = value;
                this.value = m_Value;
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                m_MaxValue = value;
                this.value = m_Value;
            }
        }

        public virtual float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue);
        }

        public override void OnPointerDown(EventSystems.PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (eventData.button != EventSystems.PointerEventData.InputButton.Left || !IsInteractable()) return;
            var rect = (RectTransform)transform;
            Vector3 local = rect.InverseTransformPoint(eventData.position);
            value = Mathf.Lerp(m_MinValue, m_MaxValue, Mathf.InverseLerp(rect.rect.xMin, rect.rect.xMax, local.x));
        }
    }
}
