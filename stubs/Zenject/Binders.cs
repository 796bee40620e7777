// Stand-in for Zenject 5's fluent binders: Bind<T>().WithId().To<C>().From...().AsSingle().When...().
// Each step writes into the statement's BindInfo; the container reads it when it next resolves.
using System;
using System.Linq;

namespace Zenject
{
    public class NonLazyBinder
    {
        internal NonLazyBinder(BindInfo info)
        {
            Info = info;
        }

        internal BindInfo Info { get; private set; }

        /// <summary>The instance is made when the context starts, not when first asked for.</summary>
        public void NonLazy()
        {
            Info.NonLazy = true;
        }

        public void Lazy()
        {
            Info.NonLazy = false;
        }
    }

    public class ConditionBinder : NonLazyBinder
    {
        internal ConditionBinder(BindInfo info) : base(info)
        {
        }

        public NonLazyBinder When(Func<InjectContext, bool> condition)
        {
            Info.Condition = condition;
            return this;
        }

        public NonLazyBinder WhenInjectedInto<T>()
        {
            return WhenInjectedInto(typeof(T));
        }

        public NonLazyBinder WhenInjectedInto(params Type[] targets)
        {
            return When(ctx => ctx.ObjectType != null && targets.Any(t => t.IsAssignableFrom(ctx.ObjectType)));
        }
    }

    public class ScopeBinder : ConditionBinder
    {
        internal ScopeBinder(BindInfo info) : base(info)
        {
        }

        /// <summary>One instance per concrete type (and concrete id) in the container, shared by every AsSingle binding of it.</summary>
        public ConditionBinder AsSingle()
        {
            return AsSingle(null);
        }

        public ConditionBinder AsSingle(object concreteIdentifier)
        {
            Info.Scope = ScopeTypes.Singleton;
            Info.ConcreteIdentifier = concreteIdentifier;
            return this;
        }

        public ConditionBinder AsTransient()
        {
            Info.Scope = ScopeTypes.Transient;
            return this;
        }

        /// <summary>One instance per concrete type for this statement only.</summary>
        public ConditionBinder AsCached()
        {
            Info.Scope = ScopeTypes.Cached;
            return this;
        }
    }

    public partial class FromBinder : ScopeBinder
    {
        internal FromBinder(BindInfo info) : base(info)
        {
        }

        public ScopeBinder FromNew()
        {
            Info.SetCreator("new", null, (c, type, ctx, onCreated) => c.InstantiateInternal(type, null, onCreated));
            return this;
        }

        protected ScopeBinder SetInstance(object instance)
        {
            Info.IsInstance = true;
            Info.SetCreator("instance", instance, (c, type, ctx, onCreated) => instance);
            return this;
        }

        protected ScopeBinder SetMethod(Func<InjectContext, object> method)
        {
            Info.SetCreator("method", method, (c, type, ctx, onCreated) => method(ctx));
            return this;
        }
    }

    public class FromBinderGeneric<TContract> : FromBinder
    {
        internal FromBinderGeneric(BindInfo info) : base(info)
        {
        }

        public ScopeBinder FromInstance(TContract instance)
        {
            return SetInstance(instance);
        }

        public ScopeBinder FromMethod(Func<InjectContext, TContract> method)
        {
            return SetMethod(ctx => method(ctx));
        }
    }

    public class FromBinderNonGeneric : FromBinder
    {
        internal FromBinderNonGeneric(BindInfo info) : base(info)
        {
        }

        public ScopeBinder FromInstance(object instance)
        {
            return SetInstance(instance);
        }

        public ScopeBinder FromMethod(Func<InjectContext, object> method)
        {
            return SetMethod(method);
        }
    }

    public class ConcreteBinderGeneric<TContract> : FromBinderGeneric<TContract>
    {
        internal ConcreteBinderGeneric(BindInfo info) : base(info)
        {
        }

        public FromBinderGeneric<TConcrete> To<TConcrete>() where TConcrete : TContract
        {
            Info.ToTypes = new System.Collections.Generic.List<Type> { typeof(TConcrete) };
            return new FromBinderGeneric<TConcrete>(Info);
        }

        public FromBinderNonGeneric To(params Type[] concreteTypes)
        {
            // Nothing here checks that each concrete type derives from the contract types, where
            // Zenject throws for one that does not.
            Info.ToTypes = concreteTypes.ToList();
            return new FromBinderNonGeneric(Info);
        }

        public FromBinderGeneric<TContract> ToSelf()
        {
            Info.ToTypes = null;
            return this;
        }
    }

    public class ConcreteIdBinderGeneric<TContract> : ConcreteBinderGeneric<TContract>
    {
        internal ConcreteIdBinderGeneric(BindInfo info) : base(info)
        {
        }

        public ConcreteBinderGeneric<TContract> WithId(object identifier)
        {
            Info.Identifier = identifier;
            return this;
        }
    }

    public class ConcreteBinderNonGeneric : FromBinderNonGeneric
    {
        internal ConcreteBinderNonGeneric(BindInfo info) : base(info)
        {
        }

        public FromBinderNonGeneric To<TConcrete>()
        {
            return To(typeof(TConcrete));
        }

        public FromBinderNonGeneric To(params Type[] concreteTypes)
        {
            // Nothing here checks that each concrete type derives from the contract types, where
            // Zenject throws for one that does not.
            Info.ToTypes = concreteTypes.ToList();
            return this;
        }

        public FromBinderNonGeneric ToSelf()
        {
            Info.ToTypes = null;
            return this;
        }
    }

    public class ConcreteIdBinderNonGeneric : ConcreteBinderNonGeneric
    {
        internal ConcreteIdBinderNonGeneric(BindInfo info) : base(info)
        {
        }

        public ConcreteBinderNonGeneric WithId(object identifier)
        {
            Info.Identifier = identifier;
            return this;
        }
    }

    /// <summary>Returned by BindInstance: an id, then scope and condition.</summary>
    public class IdScopeConditionBinder : ScopeBinder
    {
        internal IdScopeConditionBinder(BindInfo info) : base(info)
        {
        }

        public ScopeBinder WithId(object identifier)
        {
            Info.Identifier = identifier;
            return this;
        }
    }
}
