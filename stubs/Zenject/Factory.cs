// Stand-in for Zenject 5's factories: IFactory<...> and Factory<...> (whose Create makes the value
// through the container, with the Create arguments used before bindings), and BindFactory's binder.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public interface IFactory
    {
    }

    public interface IFactory<TValue> : IFactory
    {
        TValue Create();
    }

    public interface IFactory<TParam1, TValue> : IFactory
    {
        TValue Create(TParam1 param);
    }

    public interface IFactory<TParam1, TParam2, TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2);
    }

    public interface IFactory<TParam1, TParam2, TParam3, TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2, TParam3 param3);
    }

    public abstract class FactoryBase
    {
        DiContainer _container;

        /// <summary>Set by BindFactory's binder; null means "new TValue through the container".</summary>
        internal Func<DiContainer, List<object>, object> Creator;

        [Inject]
        void InjectFactoryContainer(DiContainer container)
        {
            _container = container;
        }

        protected object CreateValue(Type valueType, params object[] args)
        {
            if (_container == null)
            {
                throw new ZenjectException("Factory '" + GetType() + "' was not made by a container.");
            }
            var extra = new List<object>(args);
            return Creator != null ? Creator(_container, extra) : _container.InstantiateInternal(valueType, extra, null);
        }
    }

    public class Factory<TValue> : FactoryBase, IFactory<TValue>
    {
        public virtual TValue Create()
        {
            return (TValue)CreateValue(typeof(TValue));
        }
    }

    public class Factory<TParam1, TValue> : FactoryBase, IFactory<TParam1, TValue>
    {
        public virtual TValue Create(TParam1 param)
        {
            return (TValue)CreateValue(typeof(TValue), param);
        }
    }

    public class Factory<TParam1, TParam2, TValue> : FactoryBase, IFactory<TParam1, TParam2, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2)
        {
            return (TValue)CreateValue(typeof(TValue), param1, param2);
        }
    }

    /// <summary>Says how a bound factory makes its value.</summary>
    public partial class FactoryFromBinder<TValue>
    {
        internal Func<DiContainer, List<object>, object> Creator;

        public void FromNew()
        {
            Creator = null;
        }

        /// <summary>The method gets the container; the Create arguments aren't passed to it.</summary>
        public void FromMethod(Func<DiContainer, TValue> method)
        {
            Creator = (c, args) => method(c);
        }
    }
}
