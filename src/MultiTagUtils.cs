using UnityEngine;

public static class MultiTagUtils
{
    /// <summary>
    /// True when the MultiTag of the object, or else of its nearest parent that has one, holds the
    /// tag, so a collider on a child part answers for the tagged object it belongs to.
    /// </summary>
    public static bool HasTag(this GameObject gameObject, Tags tag)
    {
        MultiTag multiTag = gameObject.GetComponentInParent<MultiTag>();
        return multiTag != null && multiTag.Tags.Contains(tag);
    }
}
