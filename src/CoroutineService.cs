/*
 * Gives each owner object its own MovementEffects Timing component, added to this service's
 * GameObject on first use, so coroutines can be started, stopped or all killed per owner. The
 * timings dictionary maps owner to component. StopAllCoroutines removes the entry and destroys the
 * component, so the next call for that owner gets a fresh one. GlobalInitialization keeps the
 * shared Timing instance across scene loads and then reports readiness.
 */
using System.Collections.Generic;
using MovementEffects;
using TellaDor.Services;
using TellaDor.Log;
using UnityEngine;

public class CoroutineService : MonoBehaviour, ICoroutineService
{
	public string ServiceName { get { return "Coroutine Service"; } }

	public bool IsServiceReady { get; private set; }

    private Dictionary<object, Timing> timings = new Dictionary<object,Timing>();

    public event ServiceReady OnServiceReady;

    public event ServiceInitializationFailed OnServiceFailed;

    public void GlobalInitialization()
    {
        Object.DontDestroyOnLoad(Timing.Instance);

        IsServiceReady = true;
        OnServiceReady.Invoke(this);
    }

    /// <summary>
    /// This goes through the static Timing API rather than an owner's component, so
    /// StopAllCoroutines on an owner does not touch it.
    /// </summary>
    public void CallDelayed(float delay, System.Action action)
    {
        Timing.CallDelayed(delay, action);
    }

    public IEnumerator<float> StartCoroutine(System.Object obj, IEnumerator<float> coroutine)
    {
        return StartCoroutine(obj, coroutine, Segment.Update);
    }

    public IEnumerator<float> StartCoroutine(System.Object obj, IEnumerator<float> coroutine, Segment segment)
    {
        return GetTiming(obj).RunCoroutineOnInstance(coroutine, segment);
    }

    public void StopCoroutine(System.Object obj, IEnumerator<float> coroutine)
    {
        GetTiming(obj).KillCoroutineOnInstance(coroutine);
    }

    public void StopAllCoroutines(System.Object obj)
    {
        Timing t = GetTiming(obj);
        timings.Remove(obj);
        Object.Destroy(t);
    }

    private Timing GetTiming(System.Object obj)
    {
        // Owners are matched by the dictionary's default equality, so two owners that are Equal
        // share one Timing component.
        if (!timings.ContainsKey(obj))
        {
            timings.Add(obj, gameObject.AddComponent<Timing>());
        }
        return timings[obj];
    }
}
