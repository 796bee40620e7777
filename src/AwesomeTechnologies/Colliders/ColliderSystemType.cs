/*
 * Serializable collider system mode; Disabled is zero, so it is the default.
 */
namespace AwesomeTechnologies.Colliders
{
    using System;

    [Serializable]
    public enum ColliderSystemType
    {
        Disabled,
        Visible
    }
}
