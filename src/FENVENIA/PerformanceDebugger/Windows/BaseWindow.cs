/*
 * Base for the debugger's draggable IMGUI windows: each frame OnGUI draws the window at
 * windowPosition and stores back where the user dragged it. Inside, a header button collapses or
 * expands the window, and an options button toggles a second window below it whose RGB sliders
 * tint currentColor. Subclasses supply WindowSize and PrintWindow, and may hook DoStart, DoOnGUI
 * and DoSave. Start calls DoStart before it reads WindowSize, so a subclass can still change its
 * size there. Protected helpers lay out float and Vector3 edit fields.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public abstract class BaseWindow : MonoBehaviour
    {
        #region Vars
        /// <summary>
        /// Only its height is used: a collapsed window keeps its width and shrinks to 50 pixels
        /// tall.
        /// </summary>
        private readonly Vector2 ClosedWindowSize = new Vector2(50, 50);

        /// <summary>
        /// Used as the GUI window id, so each open window needs its own value; the options window
        /// uses this plus 99.
        /// </summary>
        public int windowIndex;

        public Rect windowPosition = new Rect(20, 20, 120, 50);
        public Rect optionPosition = new Rect(20, 20, 120, 50);

        private readonly Rect OpenCloseButtonRect = new Rect(6.95f, 1.88f, 20, 15);

        private Vector2 optionsSize = new Vector2(110, 45);
        /// <summary>
        /// Its x is set in Start from the window width, so the button sits at the right edge.
        /// </summary>
        private Rect optionsButtonRect = new Rect(6.95f, 1.88f, 20, 15);
        private float optionsOffset = 10.0f;

        public const string OpenSymbol = "▼";
        public const string ClosedSymbol = "▶";
        private readonly string OptionsSymbol = "⦿";

        public const int FoldoutSize = 25;
        public const int SetSize = 30;

        public Color currentColor = Color.white;

        private bool isOpen = true;
        private bool showOptions = false;
        #endregion Vars

        #region Init Methods

        protected abstract Vector2 WindowSize();
        protected abstract void PrintWindow();

        protected virtual string WindowName()
        {
            // For example, a type named FPSWindow shows as FPS; every occurrence of Window is
            // removed.
            return this.GetType().Name.Replace("Window", string.Empty);
        }

        protected virtual void DoStart()
        {
        }

        public virtual void DoSave(string fileName)
        {
        }

        #endregion Init Methods

        #region Inherit Methods
        protected virtual void DoOnGUI()
        {
        }
        #endregion Inherit Methods

        #region UnityBase Methods

        private void Awake()
        {
            // Keeps the window alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            // DoStart runs first, so any size it changes is what the lines below and Open use.
            DoStart();

            // With a window 170 wide: x = 170 - (20 + 10) = 140; the options window is then 170
            // wide, since 110 is smaller.
            optionsButtonRect.x = WindowSize().x - (optionsButtonRect.width + optionsOffset);
            optionsSize.x = optionsSize.x > WindowSize().x ? optionsSize.x : WindowSize().x;

            Open();
        }

        void OnGUI()
        {
            // Tints this window; the colour is reset to white at the end so later IMGUI drawing is
            // not tinted.
            GUI.backgroundColor = currentColor;
            windowPosition = GUI.Window(windowIndex, windowPosition, WindowFunc, WindowName());

            // The options window is placed after GUI.Window has stored the dragged position, so it
            // follows the main window in the same frame.
            if (showOptions)
            {
                UpdateOptionsPosition();
                PrintOptionsWindow();
            }

            DoOnGUI();

            GUI.backgroundColor = Color.white;
        }
        #endregion UnityBase Methods

        #region Window
        private void WindowFunc(int windowID)
        {
            PrintHeader();

            if (isOpen)
            {
                PrintWindow();
            }

            if (GUI.Button(optionsButtonRect, OptionsSymbol))
            {
                SwapOptions();
            }

            // Called last so the buttons above take their clicks first; with no rectangle, the
            // whole window becomes a drag area.
            GUI.DragWindow();
        }

        #endregion Window

        #region OpenClose
        private void PrintHeader()
        {
            if (GUI.Button(OpenCloseButtonRect, isOpen ? OpenSymbol : ClosedSymbol))
            {
                SwapOpened();
            }
        }

        private void SwapOpened()
        {
            if (isOpen)
            {
                Close();
            }
            else
            {
                Open();
            }
        }

        private void Open()
        {
            isOpen = true;

            windowPosition.width = WindowSize().x;
            windowPosition.height = WindowSize().y;
        }

        private void Close()
        {
            isOpen = false;

            windowPosition.width = windowPosition.width;
            // The width is kept and only the height drops to the closed size; the options window
            // is hidden because it hangs below the main window.
            windowPosition.height = ClosedWindowSize.y;

            HideOptions();
        }
        #endregion OpenClose

        #region Options

        private void SwapOptions()
        {
            if (showOptions)
            {
                HideOptions();
            }
            else
            {
                ShowOptions();
            }
        }

        private void ShowOptions()
        {
            showOptions = true;

            // Placed directly under the main window: for example, a window at y 20 with height 50
            // puts the options at y 70.
            optionPosition = new Rect(windowPosition.x, windowPosition.y + windowPosition.height, optionsSize.x, optionsSize.y);
        }

        private void UpdateOptionsPosition()
        {
            optionPosition.x = windowPosition.x;
            optionPosition.y = windowPosition.y + windowPosition.height;
        }

        private void HideOptions()
        {
            showOptions = false;
        }

        private void PrintOptionsWindow()
        {
            optionPosition = GUILayout.Window(windowIndex + 99, optionPosition, ColorWindow, "Options");
        }

        private void ColorWindow(int id)
        {
            // Only red, green and blue are edited, each from 0 to 1; alpha stays as it was.
            GUILayout.BeginHorizontal();
            GUILayout.Label("R: ");
            currentColor.r = GUILayout.HorizontalSlider(currentColor.r, 0, 1);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("G: ");
            currentColor.g = GUILayout.HorizontalSlider(currentColor.g, 0, 1);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("B: ");
            currentColor.b = GUILayout.HorizontalSlider(currentColor.b, 0, 1);
            GUILayout.EndHorizontal();
        }

        #endregion Options

        #region Print Methods
        protected Vector3 PrintVector3(string label, Vector3 value, float step)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(label);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            value.x = PrintFloat(string.Empty, value.x, step);
            value.y = PrintFloat(string.Empty, value.y, step);
            value.z = PrintFloat(string.Empty, value.z, step);
            GUILayout.EndHorizontal();

            return value;
        }

        /// <summary>
        /// With newLine the field gets its own row. Otherwise it joins the caller's current layout
        /// group.
        /// </summary>
        /// <summary>
        /// Returns current when the text does not parse, such as an empty field.
        /// </summary>
        internal static float ParseFloat(string text, float current)
        {
            float parsed;
            // Parses with the current culture, unlike PrintFloat, which uses the invariant one.
            return float.TryParse(text, out parsed) ? parsed : current;
        }

        protected float PrintFloat(string label, float value, float step, bool newLine = false)
        {
            if (newLine)
            {
                GUILayout.BeginHorizontal();
            }

            if (!string.IsNullOrEmpty(label))
            {
                GUILayout.Label(label);
            }

            // The slider range is centred on the current value, so one frame moves it by at most
            // step: for example, value 2 with step 0.5 spans 1.5 to 2.5.
            value = GUILayout.HorizontalSlider(value, value - step, value + step);
            float parsed;
            // The field shows the value in invariant culture; text that fails to parse, such as an
            // empty field, leaves the slider's value in place.
            if (float.TryParse(GUILayout.TextField(value.ToString(System.Globalization.CultureInfo.InvariantCulture)), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out parsed))
            {
                value = parsed;
            }

            if (newLine)
            {
                GUILayout.EndHorizontal();
            }

            return value;
        }
        #endregion Print Methods
    }
}
