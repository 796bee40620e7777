// Stand-in for Unity's UnityEngine.Input and KeyCode: the keyboard, mouse and named axes/buttons as
// plain state, empty unless set through the stand-in setters below (a test or the start feeds it).
// As in Unity, input is sampled once per frame: a key/button/mouse-button change made during frame N
// (or before the first frame) is seen from frame N+1 on, and GetXDown/GetXUp are true during that one
// frame only; so is text typed during frame N (inputString in frame N+1). Axis values and the mouse position
// are read back at once.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1 = 49,
        Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56,
        Alpha9 = 57, A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106,
        K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117,
        V = 118, W = 119, X = 120, Y = 121, Z = 122, Delete = 127, Keypad0 = 256, Keypad1 = 257,
        Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263,
        Keypad8 = 264, Keypad9 = 265, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275,
        LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281, F1 = 282,
        F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292,
        F12 = 293, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307,
        LeftAlt = 308, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328,
        Mouse6 = 329
    }

    public static class Input
    {
        /// <summary>A pressed/released state whose change shows from the next frame on.</summary>
        private sealed class ButtonState
        {
            internal bool Value;
            internal bool Previous;
            internal int ChangeFrame = -1;

            internal bool Held => Time.frameCount >= ChangeFrame ? Value : Previous;
            internal bool Down => Time.frameCount == ChangeFrame && Value && !Previous;
            internal bool Up => Time.frameCount == ChangeFrame && !Value && Previous;

            internal void Set(bool value)
            {
                int next = Time.frameCount + 1;
                if (ChangeFrame != next) Previous = Held;
                Value = value;
                ChangeFrame = next;
            }
        }

        private static readonly Dictionary<KeyCode, ButtonState> s_Keys = new Dictionary<KeyCode, ButtonState>();
        private static readonly Dictionary<string, ButtonState> s_Buttons = new Dictionary<string, ButtonState>();
        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        private static Vector3 s_MousePosition;
        internal static int s_MouseDisplay;
        private static string s_Typed = "";
        private static int s_TypedFrame = -1;

        static Input()
        {
            UnityPlayer.Resetting += ResetState;
        }

        private static bool Read<T>(Dictionary<T, ButtonState> states, T key, Func<ButtonState, bool> read) =>
            states.TryGetValue(key, out ButtonState s) && read(s);

        private static void Write<T>(Dictionary<T, ButtonState> states, T key, bool value)
        {
            if (!states.TryGetValue(key, out ButtonState s)) states[key] = s = new ButtonState();
            s.Set(value);
        }

        public static bool GetKeyDown(KeyCode key) => Read(s_Keys, key, s => s.Down);

        public static bool GetMouseButton(int button) => Read(s_Keys, KeyCode.Mouse0 + button, s => s.Held);
        public static bool GetMouseButtonDown(int button) => Read(s_Keys, KeyCode.Mouse0 + button, s => s.Down);
        public static bool GetMouseButtonUp(int button) => Read(s_Keys, KeyCode.Mouse0 + button, s => s.Up);

        public static bool GetButtonDown(string buttonName) => Read(s_Buttons, buttonName, s => s.Down);

        public static float GetAxisRaw(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? v : 0f;

        public static Vector3 mousePosition => s_MousePosition;

        /// <summary>The characters typed this frame ('\b' a backspace, '\n' a return).</summary>
        public static string inputString => Time.frameCount == s_TypedFrame ? s_Typed : "";

        #region Stand-in only (not Unity API): setting the input state
        /// <summary>Presses (true) or releases (false) a key; mouse buttons are KeyCode.Mouse0.. or SetMouseButton.</summary>
        public static void SetKey(KeyCode key, bool pressed) => Write(s_Keys, key, pressed);

        public static void SetMouseButton(int button, bool pressed) => SetKey(KeyCode.Mouse0 + button, pressed);

        public static void SetMousePosition(Vector3 position) => SetMousePosition(position, 0);

        /// <summary>Puts the mouse on a display (of several, each with its own pixels from the bottom-left).</summary>
        public static void SetMousePosition(Vector3 position, int display)
        {
            s_MousePosition = position;
            s_MouseDisplay = display;
        }

        /// <summary>Types text (read as inputString in the next frame; several calls in one frame add up).</summary>
        public static void TypeText(string text)
        {
            if (s_TypedFrame != Time.frameCount + 1) s_Typed = "";
            s_Typed += text;
            s_TypedFrame = Time.frameCount + 1;
        }

        /// <summary>Presses or releases a named virtual button (e.g. "Submit", "Cancel").</summary>
        public static void SetButton(string buttonName, bool pressed) => Write(s_Buttons, buttonName, pressed);

        /// <summary>Sets a named axis (e.g. "Horizontal", "Vertical"), read by GetAxisRaw.</summary>
        public static void SetAxis(string axisName, float value) => s_Axes[axisName] = value;

        /// <summary>Releases everything and clears axes and mouse (also done by UnityPlayer.Reset).</summary>
        public static void ResetState()
        {
            s_Keys.Clear();
            s_Buttons.Clear();
            s_Axes.Clear();
            s_MousePosition = Vector3.zero;
            s_MouseDisplay = 0;
            s_Typed = "";
            s_TypedFrame = -1;
        }
        #endregion
    }
}
