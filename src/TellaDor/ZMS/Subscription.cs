/*
 * One handler registered in an EventHUB. It keeps the handler's method and only a weak reference
 * to its target, so the subscription does not keep the subscriber alive. CreateAction rebuilds a
 * delegate for each publish. Dispose, or the finalizer if Dispose was never called, removes the
 * subscription from the hub.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace TellaDor.ZMS
{
    public class Subscription<TMessageType>: ISubscription<TMessageType>, IMessageFilter<TMessageType>, IDisposable
    {

        public readonly MethodInfo MethodInfo;
        readonly EventHUB EventAggregator;
        public readonly WeakReference TargetObjet;
        public readonly bool IsStatic = false;
        public readonly IMessageFilter<TMessageType> messageFilter;
        private bool isDisposed = false;

        public Subscription (Action<TMessageType> action, EventHUB eventAggregator)
        {
            MethodInfo = action.Method;
            // A static method has a null target, so it is flagged to be rebuilt without one.
            if (action.Target == null) {
                IsStatic = true;
            }
            TargetObjet = new WeakReference(action.Target);
            EventAggregator = eventAggregator;
        }

        public Subscription (Action<TMessageType> action, EventHUB eventAggregator, IMessageFilter<TMessageType> filter) : this(action, eventAggregator) 
        {
            messageFilter = filter;
        }

        ~Subscription() {
            if (!isDisposed) {
                this.Dispose();
            }
        }

        public void Dispose()
        {
            EventAggregator.UnSubscribe(this);
            isDisposed = true;
        }

        public Action<TMessageType> CreateAction()
        {
            // Instance handlers are rebuilt only while the target is still alive. Once it has been
            // collected, a non-static subscription yields null.
            if (TargetObjet.Target != null && TargetObjet.IsAlive)
            {
                return (Action<TMessageType>)Delegate.CreateDelegate(typeof(Action<TMessageType>), TargetObjet.Target, MethodInfo);
            }
            if (IsStatic)
            {
                return (Action<TMessageType>)Delegate.CreateDelegate(typeof(Action<TMessageType>), MethodInfo);
            }
            return null;
        }
        public void ApplyFilter(ref TMessageType message) {
        }
    }
}
