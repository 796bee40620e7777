// Stand-in for the minimap package's inspector attributes (Separator, CustomToggle, LayerMask): editor
// decoration of serialised fields, nothing at run time.
using UnityEngine;

public class SeparatorAttribute : PropertyAttribute
{
    public readonly string title;
    public SeparatorAttribute(string title) { this.title = title; }
}

public class CustomToggleAttribute : PropertyAttribute
{
    public readonly string label;
    public CustomToggleAttribute(string label) { this.label = label; }
}

/// <summary>Shows an int field as a layer picker.</summary>
public class LayerMaskAttribute : PropertyAttribute
{
}
