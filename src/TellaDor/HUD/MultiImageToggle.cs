using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Toggle that shows its state on several graphics: those of onGraphics show while it is on,
    /// those of offGraphics while it is off.
    /// </summary>
    public class MultiImageToggle : Toggle
    {
        public Graphic[] onGraphics;
        public Graphic[] offGraphics;

        protected override void Awake()
        {
            base.Awake();
            onValueChanged.AddListener(ShowState);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            ShowState(isOn);
        }

        private void ShowState(bool on)
        {
            SetAlpha(onGraphics, on ? 1f : 0f);
            SetAlpha(offGraphics, on ? 0f : 1f);
        }

        private static void SetAlpha(Graphic[] graphics, float alpha)
        {
            if (graphics == null)
                return;
            foreach (Graphic graphic in graphics)
            {
                if (graphic != null)
                    graphic.CrossFadeAlpha(alpha, 0f, true);
            }
        }
    }
}
