using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hierarchy helpers for transforms.
/// </summary>
public static class TransformUtils
{
    /// <summary>
    /// Puts the transform under the scene object with the given name, creating that object when
    /// there is none, so objects made in code are grouped by kind in the hierarchy.
    /// </summary>
    public static void AddTransformTo(Transform transform, string parentName)
    {
        GameObject parent = GameObject.Find(parentName);
        if (parent == null)
        {
            parent = new GameObject(parentName);
        }
        transform.SetParent(parent.transform, true);
    }

    /// <summary>
    /// The child keeps no offset from the parent: local position zero and local rotation identity.
    /// </summary>
    public static void AddChildAndResetItsLocalPositionAndRotation(this Transform parent, Transform child)
    {
        child.SetParent(parent, false);
        child.localPosition = Vector3.zero;
        child.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Moves and turns destination to where source is, in world space.
    /// </summary>
    public static void CopyTransform(Transform destination, Transform source)
    {
        destination.position = source.position;
        destination.rotation = source.rotation;
    }

    /// <summary>
    /// Destroys the game object of every child; the transform itself stays.
    /// </summary>
    public static void DestroyAllChildrens(Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// First descendant with that name, searched depth first through the whole hierarchy below
    /// the transform; null if there is none.
    /// </summary>
    public static Transform FindChildByName(this Transform transform, string name)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.name == name)
                return child;

            Transform found = FindChildByName(child, name);
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>
    /// Every descendant whose name contains the text, in the same depth-first order.
    /// </summary>
    public static List<Transform> FindAllChildsByPartialName(this Transform transform, string partialName)
    {
        var found = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.name.Contains(partialName))
                found.Add(child);

            found.AddRange(FindAllChildsByPartialName(child, partialName));
        }
        return found;
    }

    /// <summary>
    /// Local position zero, local rotation identity and local scale one.
    /// </summary>
    public static void ResetLocalTransform(this Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }
}
