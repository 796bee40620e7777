using UnityEngine;

public static class GameObjectUtils
{
    /// <summary>
    /// The top object of the hierarchy the object is in, or null when the object has no parent.
    /// </summary>
    public static GameObject FindRootParent(this GameObject gameObject)
    {
        if (gameObject.transform.parent == null)
            return null;

        return gameObject.transform.root.gameObject;
    }
}
