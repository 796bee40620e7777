/*
 * Serializable collider choices, where Disabled is zero and so the default.
 */
namespace AwesomeTechnologies
{
    using System;

    [Serializable]
    public enum ColliderType
    {
        Disabled,
        Capsule,
        Sphere,
        Mesh,
        FromObject
    }
}
