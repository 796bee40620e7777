// Stand-in for Zenject 5's type analysis: which constructor, fields, properties and methods of a
// type take injection, read by reflection (private and inherited members included).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    internal class InjectableMember
    {
        public Type MemberType;
        public object Id;
        public bool Optional;
        public string Name;
        public bool HasDefault;
        public object DefaultValue;
        public Action<object, object> Setter;
    }

    internal class InjectableMethod
    {
        public MethodInfo Method;
        public List<InjectableMember> Parameters;
    }

    internal class TypeInjectInfo
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
            | BindingFlags.DeclaredOnly;

        static readonly ConcurrentDictionary<Type, TypeInjectInfo> Cache = new ConcurrentDictionary<Type, TypeInjectInfo>();

        public ConstructorInfo Constructor;
        public List<InjectableMember> ConstructorParameters = new List<InjectableMember>();
        /// <summary>Fields and properties, base classes first.</summary>
        public List<InjectableMember> Members = new List<InjectableMember>();
        /// <summary>[Inject] methods, base classes first; an overridden virtual one appears once.</summary>
        public List<InjectableMethod> Methods = new List<InjectableMethod>();

        public static TypeInjectInfo Get(Type type)
        {
            return Cache.GetOrAdd(type, Analyse);
        }

        static TypeInjectInfo Analyse(Type type)
        {
            var info = new TypeInjectInfo();
            if (!type.IsAbstract && !type.IsInterface)
            {
                info.Constructor = ChooseConstructor(type);
                if (info.Constructor != null)
                {
                    info.ConstructorParameters = info.Constructor.GetParameters().Select(FromParameter).ToList();
                }
            }

            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }

            var seenMethods = new HashSet<MethodInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo field in t.GetFields(Declared))
                {
                    var attr = field.GetCustomAttribute<InjectAttributeBase>();
                    if (attr != null)
                    {
                        FieldInfo f = field;
                        info.Members.Add(new InjectableMember
                        {
                            MemberType = f.FieldType, Id = attr.Id, Optional = attr.Optional, Name = f.Name,
                            Setter = (o, v) => f.SetValue(o, v)
                        });
                    }
                }
                foreach (PropertyInfo property in t.GetProperties(Declared))
                {
                    var attr = property.GetCustomAttribute<InjectAttributeBase>();
                    MethodInfo setter = property.GetSetMethod(true);
                    if (attr != null && setter != null)
                    {
                        info.Members.Add(new InjectableMember
                        {
                            MemberType = property.PropertyType, Id = attr.Id, Optional = attr.Optional,
                            Name = property.Name, Setter = (o, v) => setter.Invoke(o, new[] { v })
                        });
                    }
                }
                foreach (MethodInfo method in t.GetMethods(Declared))
                {
                    if (method.GetCustomAttribute<InjectAttributeBase>() == null)
                    {
                        continue;
                    }
                    // A virtual [Inject] method runs once, through the most derived override.
                    MethodInfo root = method.GetBaseDefinition();
                    if (seenMethods.Add(root))
                    {
                        info.Methods.Add(new InjectableMethod
                        {
                            Method = root,
                            Parameters = method.GetParameters().Select(FromParameter).ToList()
                        });
                    }
                }
            }
            return info;
        }

        static ConstructorInfo ChooseConstructor(Type type)
        {
            ConstructorInfo[] all = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (all.Length == 0)
            {
                return null;
            }
            ConstructorInfo marked = all.FirstOrDefault(c => c.GetCustomAttribute<InjectAttributeBase>() != null);
            if (marked != null)
            {
                return marked;
            }
            ConstructorInfo[] publics = all.Where(c => c.IsPublic).ToArray();
            ConstructorInfo[] pool = publics.Length > 0 ? publics : all;
            return pool.OrderBy(c => c.GetParameters().Length).First();
        }

        static InjectableMember FromParameter(ParameterInfo parameter)
        {
            var attr = parameter.GetCustomAttribute<InjectAttributeBase>();
            return new InjectableMember
            {
                MemberType = parameter.ParameterType,
                Id = attr?.Id,
                Optional = (attr != null && attr.Optional) || parameter.HasDefaultValue,
                Name = parameter.Name,
                HasDefault = parameter.HasDefaultValue,
                DefaultValue = parameter.HasDefaultValue ? parameter.DefaultValue : null
            };
        }
    }
}
