// Stand-in for Zenject 5's binding description: what one Bind statement says (contracts, id,
// concrete types, creation method, scope, condition) and how its instances are made.
using System;
using System.Collections.Generic;

namespace Zenject
{
    internal enum ScopeTypes
    {
        Unset,
        Transient,
        Singleton,
        Cached
    }

    /// <summary>Makes an instance of a concrete type for a request; calls onCreated before injecting members.</summary>
    internal delegate object InstanceCreator(DiContainer owner, Type concreteType, InjectContext context, Action<object> onCreated);

    internal class BindInfo
    {
        public BindInfo(DiContainer owner, IEnumerable<Type> contractTypes)
        {
            Owner = owner;
            ContractTypes = new List<Type>(contractTypes);
            SetCreator("new", null, (c, type, ctx, onCreated) => c.InstantiateInternal(type, null, onCreated));
        }

        public DiContainer Owner;
        public List<Type> ContractTypes;
        public object Identifier;
        /// <summary>Concrete types; null when each contract is its own concrete type.</summary>
        public List<Type> ToTypes;
        public ScopeTypes Scope = ScopeTypes.Unset;
        public object ConcreteIdentifier;
        public InstanceCreator Creator;
        /// <summary>Says how the instance is made, so AsSingle bindings of one type can be compared.</summary>
        public object CreationKey;
        /// <summary>FromInstance: the instance itself, whatever the scope.</summary>
        public bool IsInstance;
        public Func<InjectContext, bool> Condition;
        public bool NonLazy;
        public bool Finalized;
        /// <summary>AsCached: one instance per concrete type for this statement.</summary>
        public readonly Dictionary<Type, object> Cached = new Dictionary<Type, object>();

        public void SetCreator(string kind, object argument, InstanceCreator creator)
        {
            Creator = creator;
            CreationKey = Tuple.Create(kind, argument);
        }
    }

    /// <summary>One (contract, concrete type) pair of a finalised binding.</summary>
    internal class ProviderEntry
    {
        public Type Contract;
        public Type Concrete;
        public BindInfo Info;
    }

    internal class SingletonEntry
    {
        public object Instance;
        public bool Creating;
        public object CreationKey;
    }
}
