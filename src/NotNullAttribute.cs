using System;

/// <summary>
/// Marks a field that must be filled in; Utils.ValidationUtils reports it when it is null.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class NotNullAttribute : Attribute
{
}
