// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUILayoutUtility, GUILayoutOption, GUISkin,
// GUIStyle, GUIStyleState, TextAnchor): nothing is drawn, but the controls answer input as Unity's IMGUI does.
// Each frame, after LateUpdate, the player loop turns the frame's input (Input's mouse button changes, mouse
// moves while a button is held, typed text) into events and calls OnGUI on every active, enabled behaviour
// for each event, each preceded by a Layout pass, then once more for Repaint. GUILayout records its
// controls' sizes in the Layout pass (fixed text metrics: 7 px a character, 20 px a line, 4 px between
// controls), places them in their groups (stretching the stretchable ones to the group's free space) and
// hands the same rects out in the passes that follow. A click (mouse down, then up, inside the control)
// makes a button return true once and a toggle flip; a slider follows the mouse while pressed; a click on a
// text field gives it the keyboard and typed text goes to it; SelectionGrid/Toolbar take the cell clicked.
// Windows (GUI.Window, GUILayout.Window) run their function after the OnGUI calls, the front one first for
// input; a click brings a window to the front; GUI.DragWindow moves it with the mouse, and GUI.Window
// returns the moved rect from then on. Colours, skin and style settings are plain data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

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

    public enum EventType { Layout, Repaint, MouseDown, MouseDrag, MouseUp, KeyDown, Used }

    /// <summary>The event being handled; its mouse position is in screen GUI coordinates (top-left origin).</summary>
    public sealed class Event
    {
        public static Event current => GUIEngine.Current;

        public EventType type;
        internal Vector2 mousePosition;
        internal char character;

        internal bool IsMouse => type == EventType.MouseDown || type == EventType.MouseDrag || type == EventType.MouseUp;

        internal void Use() => type = EventType.Used;
    }

    /// <summary>A control's place in a layout group: its minimum size in the Layout pass, its rect after.</summary>
    internal class GUILayoutEntry
    {
        internal float MinWidth, MinHeight;
        internal bool StretchWidth, StretchHeight;
        internal Rect Rect;
    }

    /// <summary>A horizontal or vertical group; an area or a scroll view gives its children their own coordinates.</summary>
    internal sealed class GUILayoutGroup : GUILayoutEntry
    {
        internal const float Spacing = 4f;
        internal bool Horizontal, Scroll;
        internal Rect? Area;
        internal float ContentHeight;
        internal readonly List<GUILayoutEntry> Children = new List<GUILayoutEntry>();
        internal int Cursor;

        internal GUILayoutEntry Next() => Cursor < Children.Count ? Children[Cursor++] : null;

        private IEnumerable<GUILayoutEntry> Flow() => Children.Where(c => !(c is GUILayoutGroup g && g.Area.HasValue));

        /// <summary>Sizes the group from its children (children of an area are placed apart from the flow).</summary>
        internal void Measure()
        {
            float along = 0, across = 0;
            int n = 0;
            foreach (GUILayoutEntry c in Flow())
            {
                along += (n++ > 0 ? Spacing : 0) + (Horizontal ? c.MinWidth : c.MinHeight);
                across = Math.Max(across, Horizontal ? c.MinHeight : c.MinWidth);
                StretchHeight |= c.StretchHeight;
            }
            MinWidth = Horizontal ? along : across;
            MinHeight = ContentHeight = Horizontal ? across : along;
            if (Scroll) MinHeight = Math.Min(ContentHeight, 32f);
            StretchWidth = true;
            StretchHeight |= Scroll;
        }

        /// <summary>Places the group at r and its children inside, sharing free space among the stretchable ones.</summary>
        internal void Arrange(Rect r)
        {
            Rect = r;
            Rect inner = Area.HasValue || Scroll ? new Rect(0, 0, r.width, Math.Max(r.height, Scroll ? ContentHeight : 0)) : r;
            List<GUILayoutEntry> flow = Flow().ToList();
            float free = (Horizontal ? inner.width : inner.height) - Math.Max(0, flow.Count - 1) * Spacing;
            int stretching = 0;
            foreach (GUILayoutEntry c in flow)
            {
                free -= Horizontal ? c.MinWidth : c.MinHeight;
                if (Horizontal ? c.StretchWidth : c.StretchHeight) stretching++;
            }
            float extra = stretching > 0 ? Math.Max(0, free) / stretching : 0;
            float at = Horizontal ? inner.x : inner.y;
            foreach (GUILayoutEntry c in Children)
            {
                Rect place;
                if (c is GUILayoutGroup area && area.Area.HasValue)
                {
                    place = area.Area.Value;
                }
                else
                {
                    float along = (Horizontal ? c.MinWidth : c.MinHeight) + ((Horizontal ? c.StretchWidth : c.StretchHeight) ? extra : 0);
                    float across = Horizontal ? (c.StretchHeight ? inner.height : c.MinHeight) : (c.StretchWidth ? inner.width : c.MinWidth);
                    place = Horizontal ? new Rect(at, inner.y, along, across) : new Rect(inner.x, at, across, along);
                    at += along + Spacing;
                }
                if (c is GUILayoutGroup g) g.Arrange(place);
                else c.Rect = place;
            }
        }

        internal void Rewind()
        {
            Cursor = 0;
            foreach (GUILayoutEntry c in Children) (c as GUILayoutGroup)?.Rewind();
        }
    }

    /// <summary>A window: its rect (moved by dragging), the last rect GUI.Window returned, its function and colours.</summary>
    internal sealed class GUIWindow
    {
        internal int Id;
        internal Rect Rect, Returned;
        internal GUI.WindowFunction Func;
        internal bool AutoSize, Seen;
        internal Color Color, BackgroundColor, ContentColor;
    }

    /// <summary>The IMGUI engine: events, passes, control ids, layout scopes and windows.</summary>
    internal static class GUIEngine
    {
        private static readonly Rect Dummy = new Rect(0, 0, 1, 1);
        internal static Event Current = new Event { type = EventType.Repaint };
        private static readonly List<GUIWindow> s_Windows = new List<GUIWindow>();
        private static readonly Dictionary<(int, int), GUILayoutGroup> s_Layouts = new Dictionary<(int, int), GUILayoutGroup>();
        private static readonly Stack<GUILayoutGroup> s_Groups = new Stack<GUILayoutGroup>();
        private static readonly Stack<(Vector2, Rect)> s_Spaces = new Stack<(Vector2, Rect)>();
        internal static readonly Dictionary<string, Rect> s_Drawn = new Dictionary<string, Rect>();
        private static (int, int) s_Scope;
        private static int s_NextId;
        private static (int, int, int)? s_Hot, s_Keyboard;
        private static Vector2 s_Offset, s_LastMouse, s_DragMouse, s_DragStart;
        private static Rect s_Clip;
        private static GUILayoutGroup s_Root;
        internal static GUIWindow s_Window;
        internal static Rect s_LastRect = Dummy;

        internal static void Reset()
        {
            s_Windows.Clear();
            s_Layouts.Clear();
            s_Drawn.Clear();
            s_Hot = s_Keyboard = null;
            s_LastMouse = Vector2.zero;
            Current = new Event { type = EventType.Repaint };
        }

        #region Frame
        /// <summary>The frame's GUI: a Layout pass before each input event and before the closing Repaint.</summary>
        internal static void RunFrame()
        {
            var mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            var events = new List<EventType>();
            for (int button = 0; button < 3; button++)
            {
                if (Input.GetMouseButtonDown(button)) events.Add(EventType.MouseDown);
                else if (Input.GetMouseButton(button) && mouse != s_LastMouse) events.Add(EventType.MouseDrag);
                if (Input.GetMouseButtonUp(button)) events.Add(EventType.MouseUp);
            }
            s_LastMouse = mouse;
            var queue = events.Select(type => new Event { type = type, mousePosition = mouse })
                .Concat(Input.inputString.Select(c => new Event { type = EventType.KeyDown, mousePosition = mouse, character = c }))
                .Append(new Event { type = EventType.Repaint, mousePosition = mouse });
            foreach (Event e in queue)
            {
                EventType type = e.type;
                Dispatch(new Event { type = EventType.Layout, mousePosition = mouse });
                Dispatch(e);
                // A release frees the mouse even when the control that took it is gone.
                if (type == EventType.MouseUp) s_Hot = null;
            }
        }

        /// <summary>One pass: OnGUI of each active, enabled behaviour, then the windows they showed.</summary>
        private static void Dispatch(Event e)
        {
            Current = e;
            if (e.type == EventType.Repaint) s_Drawn.Clear();
            foreach (GUIWindow w in s_Windows) w.Seen = false;
            var screen = new Rect(0, 0, Screen.width, Screen.height);
            foreach (Component c in Lifecycle.Scripts())
            {
                MethodInfo onGUI = ScriptInfo.Get(c.GetType()).OnGUI;
                if (onGUI == null || !c.m_Live || !c.m_Started || !c.IsAlive) continue;
                GUI.color = GUI.backgroundColor = GUI.contentColor = Color.white;
                BeginScope((0, c.GetInstanceID()), Vector2.zero, screen);
                Lifecycle.Call(onGUI, c);
                EndScope();
            }
            bool input = e.type != EventType.Layout && e.type != EventType.Repaint;
            GUIWindow front = null;
            foreach (GUIWindow w in (input ? s_Windows : Enumerable.Reverse(s_Windows)).ToList())
            {
                if (!w.Seen) continue;
                if (e.type == EventType.MouseDown && w.Rect.Contains(e.mousePosition)) front = w;
                GUI.color = w.Color;
                GUI.backgroundColor = w.BackgroundColor;
                GUI.contentColor = w.ContentColor;
                s_Window = w;
                BeginScope((1, w.Id), w.Rect.position, w.Rect);
                try
                {
                    w.Func?.Invoke(w.Id);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
                EndScope();
                s_Window = null;
                if (e.type == EventType.MouseDown && w.Rect.Contains(e.mousePosition)) e.Use();
            }
            s_Windows.RemoveAll(w => !w.Seen);
            if (front != null && s_Windows.Remove(front)) s_Windows.Insert(0, front);
            GUI.color = GUI.backgroundColor = GUI.contentColor = Color.white;
        }

        internal static GUIWindow Window(int id, Rect rect, GUI.WindowFunction func, bool autoSize)
        {
            GUIWindow w = s_Windows.Find(x => x.Id == id);
            if (w == null) s_Windows.Insert(0, w = new GUIWindow { Id = id, Rect = rect, Returned = rect });
            if (rect != w.Returned) w.Rect = rect;
            w.Func = func;
            w.AutoSize = autoSize;
            w.Seen = true;
            w.Color = GUI.color;
            w.BackgroundColor = GUI.backgroundColor;
            w.ContentColor = GUI.contentColor;
            w.Returned = w.Rect;
            return w;
        }
        #endregion

        #region Scopes and layout
        /// <summary>Starts an OnGUI call or a window function: ids from 0, a new layout (Layout) or the last one.</summary>
        private static void BeginScope((int, int) key, Vector2 origin, Rect clip)
        {
            s_Scope = key;
            s_NextId = 0;
            s_Offset = origin;
            s_Clip = clip;
            s_Spaces.Clear();
            s_Groups.Clear();
            s_LastRect = Dummy;
            if (Current.type == EventType.Layout || !s_Layouts.TryGetValue(key, out s_Root)) s_Root = new GUILayoutGroup();
            s_Root.Rewind();
            s_Groups.Push(s_Root);
        }

        /// <summary>In the Layout pass: sizes the scope's controls and places them on the screen or in the window
        /// (below its title bar; GUILayout.Window grows to fit them).</summary>
        private static void EndScope()
        {
            GUILayoutGroup root = s_Root;
            if (Current.type != EventType.Layout) return;
            root.Measure();
            GUIWindow w = s_Window;
            if (w != null && w.AutoSize)
            {
                w.Rect.width = Math.Max(w.Rect.width, root.MinWidth + 12);
                w.Rect.height = Math.Max(w.Rect.height, root.MinHeight + 26);
            }
            root.Arrange(w != null ? new Rect(6, 20, w.Rect.width - 12, w.Rect.height - 26) : new Rect(0, 0, Screen.width, Screen.height));
            s_Layouts[s_Scope] = root;
        }

        internal static GUILayoutGroup Group => s_Groups.Peek();

        /// <summary>A GUILayout control's rect: recorded in the Layout pass, handed out in the passes after.</summary>
        internal static Rect LayoutRect(string text, float extraWidth, bool stretchWidth, GUILayoutOption[] options, int columns = 1, int rows = 1)
        {
            string[] lines = (text ?? "").Split('\n');
            var entry = new GUILayoutEntry
            {
                MinWidth = (lines.Max(r => r.Length) * 7f + extraWidth) * columns,
                MinHeight = Math.Max(rows, lines.Length) * 20f,
                StretchWidth = stretchWidth
            };
            foreach (GUILayoutOption option in options ?? Array.Empty<GUILayoutOption>())
            {
                entry.MinWidth = option.Width;
                entry.StretchWidth = false;
            }
            return Place(entry);
        }

        internal static Rect Place(GUILayoutEntry entry)
        {
            if (Current.type == EventType.Layout)
            {
                Group.Children.Add(entry);
                return s_LastRect = Dummy;
            }
            GUILayoutEntry placed = Group.Next();
            return s_LastRect = placed?.Rect ?? Dummy;
        }

        internal static void BeginGroup(bool horizontal, bool scroll = false, Rect? area = null)
        {
            GUILayoutGroup group;
            if (Current.type == EventType.Layout)
                Group.Children.Add(group = new GUILayoutGroup { Horizontal = horizontal, Scroll = scroll, Area = area });
            else
                group = Group.Next() as GUILayoutGroup ?? new GUILayoutGroup { Rect = Dummy };
            s_Groups.Push(group);
            if (scroll || area.HasValue)
            {
                s_Spaces.Push((s_Offset, s_Clip));
                Rect shown = new Rect(group.Rect.position + s_Offset, group.Rect.size);
                s_Clip = Rect.MinMaxRect(Math.Max(s_Clip.xMin, shown.xMin), Math.Max(s_Clip.yMin, shown.yMin),
                    Math.Min(s_Clip.xMax, shown.xMax), Math.Min(s_Clip.yMax, shown.yMax));
                s_Offset += group.Rect.position;
            }
        }

        internal static void EndGroup()
        {
            if (s_Groups.Count < 2) return;
            GUILayoutGroup group = s_Groups.Pop();
            if (Current.type == EventType.Layout) group.Measure();
            if ((group.Scroll || group.Area.HasValue) && s_Spaces.Count > 0) (s_Offset, s_Clip) = s_Spaces.Pop();
            s_LastRect = Current.type == EventType.Layout ? Dummy : group.Rect;
        }

        /// <summary>Shifts the scroll view's content by its scroll position.</summary>
        internal static void Scroll(Vector2 scrollPosition) => s_Offset -= scrollPosition;
        #endregion

        #region Controls
        private static (int, int, int) NextId() => (s_Scope.Item1, s_Scope.Item2, s_NextId++);

        private static bool Inside(Rect r) =>
            Current.IsMouse && new Rect(r.position + s_Offset, r.size).Contains(Current.mousePosition) && s_Clip.Contains(Current.mousePosition);

        /// <summary>Remembers where the Repaint pass drew a control with that text (screen GUI coordinates).</summary>
        private static void Drawn(Rect r, string text)
        {
            if (Current.type == EventType.Repaint && text != null && s_Clip.Contains(r.center + s_Offset))
                s_Drawn[text] = new Rect(r.position + s_Offset, r.size);
        }

        /// <summary>Mouse down inside takes the mouse, mouse up releases it: true when that was inside (a click).</summary>
        internal static bool Click(Rect r, string text)
        {
            Drawn(r, text);
            (int, int, int) id = NextId();
            switch (Current.type)
            {
                case EventType.MouseDown when Inside(r):
                    s_Hot = id;
                    Current.Use();
                    break;
                case EventType.MouseDrag when s_Hot == id:
                    Current.Use();
                    break;
                case EventType.MouseUp when s_Hot == id:
                    s_Hot = null;
                    bool inside = Inside(r);
                    Current.Use();
                    return inside;
            }
            return false;
        }

        /// <summary>A press inside takes the mouse; while held, the value follows the mouse along the slider.</summary>
        internal static float Slider(Rect r, float value, float left, float right)
        {
            (int, int, int) id = NextId();
            if (Current.type == EventType.MouseDown && Inside(r)) s_Hot = id;
            if (s_Hot != id || !Current.IsMouse) return value;
            if (Current.type == EventType.MouseUp) s_Hot = null;
            else value = left + Mathf.Clamp01((Current.mousePosition.x - s_Offset.x - r.x) / Math.Max(r.width, 1f)) * (right - left);
            Current.Use();
            return value;
        }

        /// <summary>A click gives the field the keyboard; typed characters then edit its text (backspace deletes).</summary>
        internal static string Text(Rect r, string text, bool multiline)
        {
            Drawn(r, text);
            (int, int, int) id = NextId();
            if (Current.type == EventType.MouseDown && Inside(r))
            {
                s_Keyboard = id;
                Current.Use();
            }
            else if (Current.type == EventType.KeyDown && s_Keyboard == id)
            {
                char c = Current.character == '\r' ? '\n' : Current.character;
                if (c == '\b') text = string.IsNullOrEmpty(text) ? text : text.Substring(0, text.Length - 1);
                else if (!char.IsControl(c) || (multiline && c == '\n')) text += c;
                Current.Use();
            }
            return text;
        }

        /// <summary>Cells in rows of xCount; a click selects the cell it ends on.</summary>
        internal static int Grid(Rect r, int selected, string[] texts, int xCount)
        {
            int rows = (texts.Length + xCount - 1) / Math.Max(xCount, 1);
            float w = r.width / Math.Max(xCount, 1), h = r.height / Math.Max(rows, 1);
            for (int i = 0; i < texts.Length; i++) Drawn(new Rect(r.x + i % xCount * w, r.y + i / xCount * h, w, h), texts[i]);
            Vector2 local = Current.mousePosition - s_Offset - r.position;
            int cell = (int)(local.y / h) * xCount + (int)(local.x / w);
            return Click(r, null) && cell >= 0 && cell < texts.Length ? cell : selected;
        }

        /// <summary>A press anywhere in the window's drag rect moves the window with the mouse until released.</summary>
        internal static void DragWindow(Rect r)
        {
            (int, int, int) id = NextId();
            GUIWindow w = s_Window;
            if (w == null) return;
            switch (Current.type)
            {
                case EventType.MouseDown when Inside(r):
                    s_Hot = id;
                    s_DragMouse = Current.mousePosition;
                    s_DragStart = w.Rect.position;
                    Current.Use();
                    break;
                case EventType.MouseDrag when s_Hot == id:
                    w.Rect.position = s_DragStart + Current.mousePosition - s_DragMouse;
                    Current.Use();
                    break;
                case EventType.MouseUp when s_Hot == id:
                    s_Hot = null;
                    Current.Use();
                    break;
            }
        }
        #endregion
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

        public static bool Button(Rect position, string text) => GUIEngine.Click(position, text);

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => GUIEngine.Window(id, clientRect, func, false).Rect;

        public static void DragWindow() => GUIEngine.DragWindow(new Rect(0, 0, 10000, 10000));

        #region Stand-in only (not Unity API)
        /// <summary>Where the last Repaint drew the visible control with that text, in screen GUI coordinates
        /// (top-left origin; Input.mousePosition has y from the bottom), or Rect.zero.</summary>
        public static Rect DrawnRect(string text) => GUIEngine.s_Drawn.TryGetValue(text, out Rect r) ? r : Rect.zero;
        #endregion
    }

    public class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption(width);

        public static void Label(string text, params GUILayoutOption[] options) => GUIEngine.LayoutRect(text, 8, true, options);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => Label(text, options);

        public static bool Button(string text, params GUILayoutOption[] options) => GUIEngine.Click(GUIEngine.LayoutRect(text, 12, true, options), text);

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) =>
            GUIEngine.Click(GUIEngine.LayoutRect(text, 20, false, options), text) ? !value : value;

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) =>
            GUIEngine.Slider(GUIEngine.LayoutRect("", 50, true, options), value, leftValue, rightValue);

        public static string TextArea(string text, params GUILayoutOption[] options) => GUIEngine.Text(GUIEngine.LayoutRect(text, 8, true, options), text, true);

        public static string TextField(string text, params GUILayoutOption[] options) => GUIEngine.Text(GUIEngine.LayoutRect(text, 8, true, options), text, false);

        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            xCount = Math.Max(xCount, 1);
            string widest = texts.OrderByDescending(t => t?.Length ?? 0).FirstOrDefault() ?? "";
            Rect r = GUIEngine.LayoutRect(widest, 12, true, options, xCount, (texts.Length + xCount - 1) / xCount);
            return GUIEngine.Grid(r, selected, texts, xCount);
        }

        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) => SelectionGrid(selected, texts, texts.Length, options);

        public static void Space(float pixels)
        {
            bool horizontal = GUIEngine.Group.Horizontal;
            GUIEngine.Place(new GUILayoutEntry { MinWidth = horizontal ? pixels : 0, MinHeight = horizontal ? 0 : pixels });
        }

        public static void BeginHorizontal(params GUILayoutOption[] options) => GUIEngine.BeginGroup(true);
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) => GUIEngine.BeginGroup(true);
        public static void EndHorizontal() => GUIEngine.EndGroup();

        public static void BeginVertical(params GUILayoutOption[] options) => GUIEngine.BeginGroup(false);
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) => GUIEngine.BeginGroup(false);
        public static void EndVertical() => GUIEngine.EndGroup();

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            GUIEngine.BeginGroup(false, true);
            GUIEngine.Scroll(scrollPosition);
            return scrollPosition;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) => BeginScrollView(scrollPosition);
        public static void EndScrollView() => GUIEngine.EndGroup();

        public static void BeginArea(Rect screenRect) => GUIEngine.BeginGroup(false, false, screenRect);
        public static void BeginArea(Rect screenRect, string text, GUIStyle style) => BeginArea(screenRect);
        public static void EndArea() => GUIEngine.EndGroup();

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) =>
            GUIEngine.Window(id, screenRect, func, true).Rect;
    }

    public class GUILayoutUtility
    {
        /// <summary>The last GUILayout control's or group's rect; (0, 0, 1, 1) in the Layout pass, as in Unity.</summary>
        public static Rect GetLastRect() => GUIEngine.s_LastRect;
    }
}
