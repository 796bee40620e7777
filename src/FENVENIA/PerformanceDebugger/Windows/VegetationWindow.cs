using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Sets the distance up to which LOD groups (vegetation among them) keep their detailed levels,
    /// through the quality settings' LOD bias.
    /// </summary>
    public class VegetationWindow : BaseWindow
    {
        private Vector2 size = new Vector2(250, 80);

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("LOD bias: {0:0.00}", QualitySettings.lodBias));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            QualitySettings.lodBias = GUILayout.HorizontalSlider(QualitySettings.lodBias, 0.1f, 4f);
            GUILayout.EndHorizontal();
        }
    }
}
