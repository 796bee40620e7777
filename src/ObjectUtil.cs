using UnityEngine;

public static class ObjectUtil
{
    /// <summary>
    /// Does check for null, no matter is the object is 
    /// UnityEngine.Object or System.Object.
    /// Does overloaded check of UnityEngine.Object.
    /// </summary>
    public static bool IsNull(this System.Object obj)
    {
        if (obj is Component) return ((Component)obj) == null;
        if (obj is GameObject) return ((GameObject)obj) == null;
        if (obj is Material) return ((Material)obj) == null;
        
        return obj == null;
    }
    /// <summary>
    /// Does check for not null, no matter is the object is 
    /// UnityEngine.Object or System.Object.
    /// Does overloaded check of UnityEngine.Object.
    /// </summary>
    public static bool IsNotNull(this System.Object obj)
    {
        return !IsNull(obj);
    }
}
