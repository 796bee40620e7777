// Stand-in for Zenject 5's signals: a declared signal type is injected once per container; Fire
// calls every listener added with Listen or +=.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public interface ISignal
    {
    }

    public abstract class SignalBase : ISignal
    {
        readonly List<Delegate> _listeners = new List<Delegate>();

        protected void AddListener(Delegate listener)
        {
            if (_listeners.Contains(listener))
            {
                throw new ZenjectException("Listener added twice to signal " + GetType());
            }
            _listeners.Add(listener);
        }

        protected void RemoveListener(Delegate listener)
        {
            if (!_listeners.Remove(listener))
            {
                throw new ZenjectException("Removed a listener that was never added to signal " + GetType());
            }
        }

        /// <summary>A copy, so listeners may unlisten while the signal fires.</summary>
        protected IEnumerable<T> Listeners<T>() where T : Delegate
        {
            foreach (Delegate d in _listeners.ToArray())
            {
                yield return (T)d;
            }
        }
    }

    public abstract class Signal<TDerived> : SignalBase where TDerived : Signal<TDerived>
    {
        public void Listen(Action listener)
        {
            AddListener(listener);
        }

        public void Unlisten(Action listener)
        {
            RemoveListener(listener);
        }

        public void Fire()
        {
            foreach (Action listener in Listeners<Action>())
            {
                listener();
            }
        }

        public static TDerived operator +(Signal<TDerived> signal, Action listener)
        {
            signal.Listen(listener);
            return (TDerived)signal;
        }

        public static TDerived operator -(Signal<TDerived> signal, Action listener)
        {
            signal.Unlisten(listener);
            return (TDerived)signal;
        }
    }

    public abstract class Signal<TDerived, TParam1> : SignalBase where TDerived : Signal<TDerived, TParam1>
    {
        public void Listen(Action<TParam1> listener)
        {
            AddListener(listener);
        }

        public void Unlisten(Action<TParam1> listener)
        {
            RemoveListener(listener);
        }

        public void Fire(TParam1 param1)
        {
            foreach (Action<TParam1> listener in Listeners<Action<TParam1>>())
            {
                listener(param1);
            }
        }

        public static TDerived operator +(Signal<TDerived, TParam1> signal, Action<TParam1> listener)
        {
            signal.Listen(listener);
            return (TDerived)signal;
        }

        public static TDerived operator -(Signal<TDerived, TParam1> signal, Action<TParam1> listener)
        {
            signal.Unlisten(listener);
            return (TDerived)signal;
        }
    }
}
