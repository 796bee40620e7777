// Stand-in for Vehicle Physics Pro's ConstPopupAttribute (global, where its callers find it): shows an
// int field in the inspector as a choice among the int constants of a class; kept for the inspector.
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class ConstPopupAttribute : PropertyAttribute
{
    public readonly Type constantsClass;

    public ConstPopupAttribute(Type constantsClass)
    {
        this.constantsClass = constantsClass;
    }
}
