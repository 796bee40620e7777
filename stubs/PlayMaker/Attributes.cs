// Stand-in for PlayMaker's action attributes (HutongGames.PlayMaker): ActionCategory, Tooltip,
// UIHint and RequiredField. They only describe actions for an editor; nothing reads them here.
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>Built-in action categories named by the project.</summary>
    public enum ActionCategory
    {
        GUIElement
    }

    /// <summary>Editor hints named by the project.</summary>
    public enum UIHint
    {
        FsmEvent,
        FsmString,
        Variable
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category)
        {
        }

        public ActionCategoryAttribute(ActionCategory category)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute
    {
    }
}
