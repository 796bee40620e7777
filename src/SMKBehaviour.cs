using System.Reflection;

using UnityEngine;

/// <summary>
/// The obsolete flag raises a warning only. Subclasses override the SMK hooks instead of Unity's
/// Awake, Update and OnDisable, and must implement SMKOnDisable.
/// </summary>
[System.ObsoleteAttribute("Not use this class.", false)]
public abstract class SMKBehaviour : MonoBehaviour
{
    /// <summary>
    /// Replace method OnDisable()
    /// </summary>
    public abstract void SMKOnDisable();
    
    #region Awake

    protected void Awake()
    {
        SMKAwake();
    }

    /// <summary>
    /// Replace method Awake()
    /// </summary>
    protected virtual void SMKAwake() { }

    #endregion

    #region Update
    protected void Update() 
    {
        SMKUpdate();
    }

    /// <summary>
    /// Replace method Update()
    /// </summary>
    public virtual void SMKUpdate() { }

    #endregion

    #region OnDisable

    protected void OnDisable()
    {
        SMKOnDisable();
    }

    #endregion

    /// <summary>
    /// Sobreescribe la funcion Invoke
    /// </summary>
    protected void Invoke(System.Action task, float time) 
    {
        // Unity resolves the name on this component, so the delegate must name a parameterless
        // method of this object; a lambda's name will not resolve.
        MethodInfo mi = task.Method;
        Invoke(mi.Name, time);
    }
    
    /// <summary>
    /// Sobreescribe la funcion InvokeRepeating
    /// </summary>
    protected void InvokeRepeating(System.Action task, float time, float repeatRate) 
    {
        MethodInfo mi = task.Method;
        InvokeRepeating(mi.Name, time, repeatRate);
    }

    /// <summary>
    /// Sobreescribe la funcion CancelInvoke
    /// </summary>
    protected void CancelInvoke(System.Action task)
    {
        // Cancels every pending invoke with that name.
        MethodInfo mi = task.Method;
        CancelInvoke(mi.Name);
    }
}
