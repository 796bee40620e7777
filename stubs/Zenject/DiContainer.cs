// Stand-in for Zenject 5's DiContainer: bindings, resolution (single, by id, lists, parent
// containers), instantiation with constructor/field/property/method injection, factories, signals.
// The Unity-facing members (prefabs, components, game objects) are in DiContainer.Unity.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Zenject
{
    public partial class DiContainer : IInstantiator
    {
        readonly DiContainer _parent;
        readonly List<BindInfo> _bindInfos = new List<BindInfo>();
        readonly List<ProviderEntry> _providers = new List<ProviderEntry>();
        readonly Dictionary<Tuple<Type, object>, SingletonEntry> _singletons = new Dictionary<Tuple<Type, object>, SingletonEntry>();

        public DiContainer() : this(null)
        {
        }

        public DiContainer(DiContainer parentContainer)
        {
            _parent = parentContainer;
        }

        public DiContainer ParentContainer
        {
            get { return _parent; }
        }

        public DiContainer CreateSubContainer()
        {
            return new DiContainer(this);
        }

        #region Binding

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>()
        {
            return new ConcreteIdBinderGeneric<TContract>(StartBinding(new[] { typeof(TContract) }));
        }

        public ConcreteIdBinderNonGeneric Bind(params Type[] contractTypes)
        {
            if (contractTypes.Length == 0 || contractTypes.Any(t => t == null))
            {
                throw new ZenjectException("Bind was given a null or no contract type");
            }
            return new ConcreteIdBinderNonGeneric(StartBinding(contractTypes));
        }

        public FromBinderNonGeneric BindInterfacesTo<T>()
        {
            return BindInterfacesTo(typeof(T));
        }

        public FromBinderNonGeneric BindInterfacesTo(Type type)
        {
            BindInfo info = StartBinding(type.GetInterfaces());
            info.ToTypes = new List<Type> { type };
            return new FromBinderNonGeneric(info);
        }

        public FromBinderNonGeneric BindInterfacesAndSelfTo<T>()
        {
            return BindInterfacesAndSelfTo(typeof(T));
        }

        public FromBinderNonGeneric BindInterfacesAndSelfTo(Type type)
        {
            BindInfo info = StartBinding(type.GetInterfaces().Concat(new[] { type }));
            info.ToTypes = new List<Type> { type };
            return new FromBinderNonGeneric(info);
        }

        public IdScopeConditionBinder BindInstance<TContract>(TContract instance)
        {
            BindInfo info = StartBinding(new[] { typeof(TContract) });
            info.IsInstance = true;
            info.SetCreator("instance", instance, (c, type, ctx, onCreated) => instance);
            return new IdScopeConditionBinder(info);
        }

        /// <summary>Binds TFactory (one per container); its Create makes TValue the way the returned binder says (FromNew by default).</summary>
        public FactoryFromBinder<TValue> BindFactory<TValue, TFactory>() where TFactory : Factory<TValue>
        {
            return BindFactoryInternal<TValue>(typeof(TFactory));
        }

        public FactoryFromBinder<TValue> BindFactory<TParam1, TValue, TFactory>() where TFactory : Factory<TParam1, TValue>
        {
            return BindFactoryInternal<TValue>(typeof(TFactory));
        }

        public FactoryFromBinder<TValue> BindFactory<TParam1, TParam2, TValue, TFactory>() where TFactory : Factory<TParam1, TParam2, TValue>
        {
            return BindFactoryInternal<TValue>(typeof(TFactory));
        }

        FactoryFromBinder<TValue> BindFactoryInternal<TValue>(Type factoryType)
        {
            var binder = new FactoryFromBinder<TValue>();
            BindInfo info = StartBinding(new[] { factoryType });
            info.Scope = ScopeTypes.Cached;
            info.SetCreator("factory", binder, (c, type, ctx, onCreated) =>
            {
                var factory = (FactoryBase)c.InstantiateInternal(type, null, onCreated);
                factory.Creator = binder.Creator;
                return factory;
            });
            return binder;
        }

        /// <summary>Makes the signal type injectable: one instance per container that declares it.</summary>
        public void DeclareSignal<TSignal>() where TSignal : ISignal
        {
            StartBinding(new[] { typeof(TSignal) }).Scope = ScopeTypes.Cached;
        }

        BindInfo StartBinding(IEnumerable<Type> contractTypes)
        {
            FlushBindings();
            var info = new BindInfo(this, contractTypes);
            _bindInfos.Add(info);
            return info;
        }

        /// <summary>Turns the finished Bind statements into (contract, concrete) entries.</summary>
        void FlushBindings()
        {
            foreach (BindInfo info in _bindInfos)
            {
                if (info.Finalized)
                {
                    continue;
                }
                info.Finalized = true;
                foreach (Type contract in info.ContractTypes)
                {
                    foreach (Type concrete in info.ToTypes ?? new List<Type> { contract })
                    {
                        _providers.Add(new ProviderEntry { Contract = contract, Concrete = concrete, Info = info });
                        if (info.Scope == ScopeTypes.Singleton && !info.IsInstance)
                        {
                            RegisterSingleton(concrete, info);
                        }
                    }
                }
            }
        }

        #endregion

        #region Resolving

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(new InjectContext(this, typeof(TContract)));
        }

        public object Resolve(Type contractType)
        {
            return Resolve(new InjectContext(this, contractType));
        }

        public TContract ResolveId<TContract>(object identifier)
        {
            return (TContract)Resolve(new InjectContext(this, typeof(TContract), identifier));
        }

        public TContract TryResolve<TContract>() where TContract : class
        {
            return (TContract)Resolve(new InjectContext(this, typeof(TContract), null, true));
        }

        public List<TContract> ResolveAll<TContract>()
        {
            return ResolveAll(new InjectContext(this, typeof(TContract))).Cast<TContract>().ToList();
        }

        public bool HasBinding<TContract>()
        {
            return GetMatches(new InjectContext(this, typeof(TContract))).Count > 0;
        }

        public object Resolve(InjectContext context)
        {
            Type type = context.MemberType;
            if (type == typeof(DiContainer) && context.Identifier == null)
            {
                return this;
            }

            List<KeyValuePair<int, ProviderEntry>> matches = GetMatches(context);
            if (matches.Count == 0)
            {
                Type element = ListElementType(type);
                if (element != null)
                {
                    List<object> all = ResolveAll(context.For(element, context.Identifier, context.Optional));
                    if (all.Count == 0 && context.Optional)
                    {
                        return null;
                    }
                    return MakeCollection(type, element, all);
                }
                if (context.Optional)
                {
                    return null;
                }
                throw new ZenjectException(string.Format("Unable to resolve type '{0}'{1}{2}.", type,
                    context.Identifier != null ? " with ID '" + context.Identifier + "'" : "",
                    context.ObjectType != null ? " while building object with type '" + context.ObjectType + "'" : ""));
            }

            int nearest = matches.Min(m => m.Key);
            List<ProviderEntry> closest = matches.Where(m => m.Key == nearest).Select(m => m.Value).ToList();
            if (closest.Count > 1)
            {
                // A binding with a condition wins over plain ones.
                List<ProviderEntry> conditional = closest.Where(p => p.Info.Condition != null).ToList();
                if (conditional.Count == 1)
                {
                    closest = conditional;
                }
                else
                {
                    throw new ZenjectException(string.Format("Found multiple matches when only one was expected for type '{0}'{1}.",
                        type, context.ObjectType != null ? " while building object with type '" + context.ObjectType + "'" : ""));
                }
            }
            return GetInstance(closest[0], context);
        }

        internal List<object> ResolveAll(InjectContext context)
        {
            return GetMatches(context).Select(m => GetInstance(m.Value, context)).ToList();
        }

        /// <summary>Matching entries of this container (depth 0) and its parents (depth 1, 2, ...), in binding order.</summary>
        List<KeyValuePair<int, ProviderEntry>> GetMatches(InjectContext context)
        {
            var result = new List<KeyValuePair<int, ProviderEntry>>();
            int depth = 0;
            for (DiContainer c = this; c != null; c = c._parent, depth++)
            {
                c.FlushBindings();
                foreach (ProviderEntry entry in c._providers)
                {
                    if (entry.Contract == context.MemberType && Equals(entry.Info.Identifier, context.Identifier)
                        && (entry.Info.Condition == null || entry.Info.Condition(context)))
                    {
                        result.Add(new KeyValuePair<int, ProviderEntry>(depth, entry));
                    }
                }
                if (context.LocalOnly)
                {
                    break;
                }
            }
            return result;
        }

        object GetInstance(ProviderEntry entry, InjectContext context)
        {
            BindInfo info = entry.Info;
            DiContainer owner = info.Owner;
            if (info.IsInstance || info.Scope == ScopeTypes.Unset || info.Scope == ScopeTypes.Transient)
            {
                return info.Creator(owner, entry.Concrete, context, null);
            }

            if (info.Scope == ScopeTypes.Cached)
            {
                object cached;
                if (info.Cached.TryGetValue(entry.Concrete, out cached))
                {
                    return cached ?? throw new ZenjectException("Circular dependency while making " + entry.Concrete);
                }
                info.Cached[entry.Concrete] = null;
                try
                {
                    object made = info.Creator(owner, entry.Concrete, context, o => info.Cached[entry.Concrete] = o);
                    info.Cached[entry.Concrete] = made;
                    return made;
                }
                catch
                {
                    info.Cached.Remove(entry.Concrete);
                    throw;
                }
            }

            SingletonEntry single = owner._singletons[Tuple.Create(entry.Concrete, info.ConcreteIdentifier)];
            if (single.Instance != null)
            {
                return single.Instance;
            }
            if (single.Creating)
            {
                throw new ZenjectException("Circular dependency while making " + entry.Concrete);
            }
            single.Creating = true;
            try
            {
                single.Instance = info.Creator(owner, entry.Concrete, context, o => single.Instance = o);
            }
            catch
            {
                single.Instance = null;
                throw;
            }
            finally
            {
                single.Creating = false;
            }
            return single.Instance;
        }

        /// <summary>AsSingle bindings of one concrete type (and concrete id) share one instance, so they must make it the same way.</summary>
        void RegisterSingleton(Type concrete, BindInfo info)
        {
            var key = Tuple.Create(concrete, info.ConcreteIdentifier);
            SingletonEntry single;
            if (!_singletons.TryGetValue(key, out single))
            {
                _singletons[key] = new SingletonEntry { CreationKey = info.CreationKey };
            }
            else if (!Equals(single.CreationKey, info.CreationKey))
            {
                throw new ZenjectException("AsSingle was used more than once for type '" + concrete
                    + "' with different creation methods.");
            }
        }

        /// <summary>Makes every NonLazy binding's instance (the contexts call this after installing).</summary>
        internal void ResolveNonLazy()
        {
            FlushBindings();
            foreach (ProviderEntry entry in _providers.Where(p => p.Info.NonLazy).ToList())
            {
                GetInstance(entry, new InjectContext(this, entry.Contract, entry.Info.Identifier));
            }
        }

        static Type ListElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            if (type.IsGenericType)
            {
                Type def = type.GetGenericTypeDefinition();
                if (def == typeof(List<>) || def == typeof(IList<>) || def == typeof(IEnumerable<>)
                    || def == typeof(IReadOnlyList<>) || def == typeof(ICollection<>))
                {
                    return type.GetGenericArguments()[0];
                }
            }
            return null;
        }

        static object MakeCollection(Type type, Type element, List<object> items)
        {
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (object item in items)
            {
                list.Add(item);
            }
            return list;
        }

        #endregion

        #region Instantiating and injecting

        public T Instantiate<T>()
        {
            return (T)Instantiate(typeof(T), null);
        }

        public T Instantiate<T>(IEnumerable<object> extraArgs)
        {
            return (T)Instantiate(typeof(T), extraArgs);
        }

        public object Instantiate(Type concreteType)
        {
            return Instantiate(concreteType, null);
        }

        public object Instantiate(Type concreteType, IEnumerable<object> extraArgs)
        {
            return InstantiateInternal(concreteType, extraArgs?.ToList(), null);
        }

        /// <summary>Fills the [Inject] fields, properties and methods of an existing object.</summary>
        public void Inject(object injectable)
        {
            Inject(injectable, null);
        }

        public void Inject(object injectable, IEnumerable<object> extraArgs)
        {
            if (injectable == null)
            {
                throw new ZenjectException("Inject was given null");
            }
            InjectMembers(injectable, extraArgs?.ToList());
        }

        internal object InstantiateInternal(Type type, List<object> extraArgs, Action<object> onCreated)
        {
            if (type == null)
            {
                throw new ZenjectException("Instantiate was given a null type.");
            }
            if (type.IsAbstract || type.IsInterface)
            {
                throw new ZenjectException("Cannot instantiate abstract type or interface '" + type + "'.");
            }
            CheckNotComponent(type);
            TypeInjectInfo info = TypeInjectInfo.Get(type);
            object instance;
            if (info.Constructor == null)
            {
                instance = Activator.CreateInstance(type);
            }
            else
            {
                var context = new InjectContext(this, type) { ObjectType = type };
                object[] args = info.ConstructorParameters.Select(p => ResolveArgument(p, context, extraArgs)).ToArray();
                // The constructor's own exception comes out unwrapped, where Zenject wraps it in a
                // ZenjectException that names the type being instantiated.
                instance = Invoke(() => info.Constructor.Invoke(args));
            }
            onCreated?.Invoke(instance);
            InjectMembers(instance, extraArgs);
            return instance;
        }

        /// <summary>
        /// Extra arguments that neither the constructor nor the members take are dropped without
        /// error here, where Zenject throws for unnecessary parameters.
        /// </summary>
        void InjectMembers(object instance, List<object> extraArgs)
        {
            Type type = instance.GetType();
            TypeInjectInfo info = TypeInjectInfo.Get(type);
            var context = new InjectContext(this, type) { ObjectType = type, ObjectInstance = instance };
            foreach (InjectableMember member in info.Members)
            {
                object value = ResolveMember(member, context, extraArgs);
                // An optional member with nothing bound keeps the value it has.
                if (value != null || !member.Optional)
                {
                    member.Setter(instance, value);
                }
            }
            foreach (InjectableMethod method in info.Methods)
            {
                object[] args = method.Parameters.Select(p => ResolveArgument(p, context, extraArgs)).ToArray();
                Invoke(() => method.Method.Invoke(instance, args));
            }
        }

        object ResolveArgument(InjectableMember parameter, InjectContext owner, List<object> extraArgs)
        {
            object value = ResolveMember(parameter, owner, extraArgs);
            return value == null && parameter.MemberType.IsValueType ? Activator.CreateInstance(parameter.MemberType) : value;
        }

        object ResolveMember(InjectableMember member, InjectContext owner, List<object> extraArgs)
        {
            if (extraArgs != null)
            {
                int index = extraArgs.FindIndex(a => a != null && member.MemberType.IsInstanceOfType(a));
                if (index >= 0)
                {
                    object arg = extraArgs[index];
                    extraArgs.RemoveAt(index);
                    return arg;
                }
            }
            InjectContext context = owner.For(member.MemberType, member.Id, member.Optional);
            context.MemberName = member.Name;
            object value = Resolve(context);
            if (value == null && member.HasDefault)
            {
                return member.DefaultValue;
            }
            return value;
        }

        /// <summary>Refuses to `new` a Unity component (DiContainer.Unity.cs).</summary>
        partial void CheckNotComponent(Type type);

        /// <summary>Calls by reflection, rethrowing the target's own exception.</summary>
        static object Invoke(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        #endregion
    }
}
