// Stand-in for Unity's UnityEngine.MonoBehaviour: the base of scripts. Its messages (Awake, OnEnable,
// Start, Update, ...) are found by name and called by the player loop (Lifecycle, UnityPlayer); this
// class adds coroutines and Invoke by method name.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Sends coroutines to CoroutineScheduler and timed calls to Invoker, keyed by this behaviour;
    /// the by-name StartCoroutine calls the found method, passing value only when it takes one
    /// parameter, and schedules the returned enumerator under that name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public MonoBehaviour() { }

        public bool useGUILayout { get; set; } = true;

        public static void print(object message) => Debug.Log(message);

        #region Coroutines
        public Coroutine StartCoroutine(IEnumerator routine) => CoroutineScheduler.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = ScriptInfo.FindMessage(GetType(), methodName, value);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)Lifecycle.Call(method, this, method.GetParameters().Length == 1 ? new[] { value } : null);
            return routine == null ? null : CoroutineScheduler.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) => CoroutineScheduler.Stop(this, routine);
        public void StopCoroutine(Coroutine routine) => CoroutineScheduler.Stop(this, routine);
        public void StopCoroutine(string methodName) => CoroutineScheduler.Stop(this, methodName);
        public void StopAllCoroutines() => CoroutineScheduler.StopAll(this);
        #endregion

        #region Invoke
        public void Invoke(string methodName, float time) => Invoker.Add(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0f)
            {
                Debug.LogError("InvokeRepeating: repeat rate must be greater than zero.");
                return;
            }
            Invoker.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() => Invoker.Cancel(this, null);
        public void CancelInvoke(string methodName) => Invoker.Cancel(this, methodName);
        public bool IsInvoking() => Invoker.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Invoker.IsInvoking(this, methodName);
        #endregion
    }
}
