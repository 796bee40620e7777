/*
 * Draws immediate-mode GUI controls for tweaking values at runtime, so each method must be called
 * from OnGUI every frame. Callers pass the current value and get the edited one back through an
 * out parameter, which they must store and pass in again on the next frame. Vector and colour
 * helpers split values into components and reuse the float controls; title helpers change shared
 * GUI state and set it back afterwards.
 */
using UnityEngine;

public class RuntimeOnGUIUtils {

    /// <summary>
    /// All arguments are fractions of the screen: on 1920x1080, (0.1, 0.2, 0.5, 0.25) gives
    /// Rect(192, 216, 960, 270).
    /// </summary>
    public static Rect GenerateAreaRectByScreenPercentages(float xPos, float yPos, float width, float height) {
        return new Rect(Screen.width * xPos, Screen.height * yPos, ScreenWidthPixelsByPercentage(width),
            ScreenHeightPixelsByPercentage(height));
    }

    public static float ScreenWidthPixelsByPercentage(float percentage) {
        return Screen.width * percentage;
    }

    public static float ScreenHeightPixelsByPercentage(float percentage) {
        return Screen.height * percentage;
    }

    public static void PrintVector3Buttons(string title, Vector3 value, Vector3 delta, out Vector3 outValue) {
        Vector3 aux = new Vector3();
        PrintIncrementalButtons(title + " X", value.x, delta.x, out aux.x);
        PrintIncrementalButtons(title + " Y", value.y, delta.y, out aux.y);
        PrintIncrementalButtons(title + " Z", value.z, delta.z, out aux.z);
        outValue = aux;
    }

    /// <summary>
    /// The minus button's result feeds the plus button, so the value shown already includes this
    /// frame's click: value 1 with delta 0.1 shows 0.90 after pressing minus.
    /// </summary>
    public static void PrintIncrementalButtons(string title, float value, float delta, out float outValue) {
        GUILayout.BeginHorizontal(GUI.skin.box);
        GUILayout.Label(title, GUILayout.Width(150));
        PrintModificableAttributeButton(value, "-", -1f * delta, out outValue);
        PrintModificableAttributeButton(outValue, "+", delta, out outValue);
        GUILayout.Label(outValue.ToString("0.00"), GUILayout.Width(50));
        GUILayout.EndHorizontal();
    }

    public static void PrintModificableAttributeButton(float value, string buttonLabel, float modification,
        out float outValue) {
        GUILayout.BeginHorizontal(GUI.skin.box);
        outValue = value;
        if (GUILayout.Button(buttonLabel)) {
            outValue += modification;
        }
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// The range is centred on the current value each frame, so dragging to an end and releasing
    /// lets the next frame reach a further delta: 5 with delta 1 spans 4 to 6, then 3 to 5.
    /// </summary>
    public static void PrintIncrementalSlider(string title, float value, float delta, out float outValue, string format = "0.00", float width = 100f) {
        PrintSlider(title, value, (value - delta), (value + delta), out outValue, format, width);
    }

    /// <summary>
    /// space indents the toggle inside its box, lining it up with the 150-pixel labels of the other
    /// controls.
    /// </summary>
    public static void PrintBool(string title, bool value, out bool outValue, float space = 150f) {
        GUILayout.BeginHorizontal(GUI.skin.box);
        GUILayout.Space(space);
        bool aux = GUILayout.Toggle(value, title, GUILayout.Width(100));
        GUILayout.EndHorizontal();
        outValue = aux;
    }

    public static void PrintTitle(string title, TextAnchor alignment = TextAnchor.UpperLeft, float space = 25f, float width = 500f) {
        PrintColoredTitle(title, Color.white, alignment, space, width);
    }

    public static void PrintColoredTitle(string title, Color color, TextAnchor alignment = TextAnchor.UpperLeft, float space = 25f, float width = 500f) {
        // Alignment and colour are shared GUI state; saving and restoring them keeps later labels
        // from inheriting this title's style.
        TextAnchor oldAlignment = GUI.skin.label.alignment;
        Color oldColor = GUI.color;
        GUI.skin.label.alignment = alignment;
        GUI.color = color;
        GUILayout.BeginVertical(GUI.skin.box);
        GUILayout.Space(space);
        GUILayout.Label(title, GUILayout.Width(width));
        GUILayout.EndVertical();
        GUI.skin.label.alignment = oldAlignment;
        GUI.color = oldColor;
    }

    public static void PrintVector3Slider(string title, Vector3 value, Vector3 minValue, Vector3 maxValue,
        out Vector3 outValue) {
        Vector3 aux = new Vector3();
        PrintSlider(title + " X", value.x, minValue.x, maxValue.x, out aux.x);
        PrintSlider(title + " Y", value.y, minValue.y, maxValue.y, out aux.y);
        PrintSlider(title + " Z", value.z, minValue.z, maxValue.z, out aux.z);
        outValue = aux;
    }

    public static void PrintVector4Slider(string title, Vector4 value, Vector4 minValue, Vector4 maxValue,
        out Vector4 outValue) {
        Vector4 aux = new Vector4();
        PrintSlider(title + " X", value.x, minValue.x, maxValue.x, out aux.x);
        PrintSlider(title + " Y", value.y, minValue.y, maxValue.y, out aux.y);
        PrintSlider(title + " Z", value.z, minValue.z, maxValue.z, out aux.z);
        PrintSlider(title + " W", value.w, minValue.w, maxValue.w, out aux.w);
        outValue = aux;
    }

    public static void PrintColor(string title, Color value, out Color outValue)
    {
        // Alpha has no slider, so outValue keeps value's alpha.
        Color aux = new Color(0, 0, 0, value.a);
        // Each slider is tinted by its channel; background colour is then set to white, not to its
        // earlier value.
        GUI.backgroundColor = Color.red;
        PrintSlider(title + " R", value.r, 0, 1, out aux.r);
        GUI.backgroundColor = Color.green;
        PrintSlider(title + " G", value.g, 0, 1, out aux.g);
        GUI.backgroundColor = Color.blue;
        PrintSlider(title + " B", value.b, 0, 1, out aux.b);
        GUI.backgroundColor = Color.white;
        outValue = aux;
    }


    public static void PrintSlider(string title, float value, float minValue, float maxValue, out float outValue, string format = "0.00", float width = 100f) {
        GUILayout.BeginHorizontal(GUI.skin.box);
        GUILayout.Label(title, GUILayout.Width(150));
        // The slider's value is shown as text, so the returned value comes from the text field,
        // and typing there overrides dragging.
        float value2 = GUILayout.HorizontalSlider(value, minValue, maxValue, GUILayout.Width(width));
        string text = GUILayout.TextField(value2.ToString(format), GUILayout.Width(50));
        GUILayout.EndHorizontal();
        // Text is formatted with the given format, so a slider at 0.456 yields 0.46; text that
        // fails to parse sets outValue to 0.
        float.TryParse(text, out outValue);
    }
}
