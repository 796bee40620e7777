/*
 * Contract for any type exposing a read-only Unity Rect named Rectangle.
 */
namespace AwesomeTechnologies
{
    using UnityEngine;

    public interface IHasRect
    {
        Rect Rectangle { get; }
    }
}
