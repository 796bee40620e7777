// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUILayoutUtility, GUILayoutOption, GUISkin,
// GUIStyle, GUIStyleState, TextAnchor): nothing is drawn and no input reaches the controls, so each control returns
// the value it was given (toggles their state, sliders their value, text fields their text, grids their
// selection) and buttons return false. Colours, skin and style settings are plain data.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public sealed class GUILayoutOption
    {
        internal readonly float Width;

        internal GUILayoutOption(float width)
        {
            Width = width;
        }
    }

    [Serializable]
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    [Serializable]
    public sealed class GUIStyle
    {
        public string name { get; set; } = "";
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public sealed class GUISkin : ScriptableObject
    {
        private readonly Dictionary<string, GUIStyle> m_Styles = new Dictionary<string, GUIStyle>();

        public GUIStyle box => GetStyle("box");
        public GUIStyle label => GetStyle("label");

        /// <summary>The named style of this skin (created on first use).</summary>
        public GUIStyle GetStyle(string styleName)
        {
            if (!m_Styles.TryGetValue(styleName, out GUIStyle style))
                m_Styles[styleName] = style = new GUIStyle { name = styleName };
            return style;
        }
    }

    public class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin s_Skin;

        public static GUISkin skin
        {
            get => s_Skin != null ? s_Skin : (s_Skin = ScriptableObject.CreateInstance<GUISkin>());
            set => s_Skin = value;
        }

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;

        public static bool Button(Rect position, string text) => false;

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => clientRect;

        public static void DragWindow() { }
    }

    public class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption(width);

        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }

        public static bool Button(string text, params GUILayoutOption[] options) => false;

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;

        public static string TextArea(string text, params GUILayoutOption[] options) => text;

        public static string TextField(string text, params GUILayoutOption[] options) => text;

        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) => selected;

        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) => selected;

        public static void Space(float pixels) { }

        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }

        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) => scrollPosition;
        public static void EndScrollView() { }

        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, string text, GUIStyle style) { }
        public static void EndArea() { }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) => screenRect;
    }

    public class GUILayoutUtility
    {
        /// <summary>Nothing is laid out, so the last control's rect is empty.</summary>
        public static Rect GetLastRect() => Rect.zero;
    }
}
