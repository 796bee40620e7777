// Stand-in for Zenject 5's InjectContext: what is being asked for, by whom, from which container.
using System;

namespace Zenject
{
    public class InjectContext
    {
        public InjectContext(DiContainer container, Type memberType, object identifier = null, bool optional = false)
        {
            Container = container;
            MemberType = memberType;
            Identifier = identifier;
            Optional = optional;
        }

        /// <summary>The container the request was made to.</summary>
        public DiContainer Container { get; private set; }

        /// <summary>The type asked for.</summary>
        public Type MemberType { get; private set; }

        public object Identifier { get; private set; }

        public bool Optional { get; private set; }

        /// <summary>Type of the object being injected into (null for a direct Resolve).</summary>
        public Type ObjectType { get; set; }

        /// <summary>The object being injected into, once it exists (null for constructor arguments).</summary>
        public object ObjectInstance { get; set; }

        /// <summary>Name of the field, property or parameter being filled.</summary>
        public string MemberName { get; set; }

        /// <summary>Local-only lookups (the kernel's lists) don't search the parent containers.</summary>
        internal bool LocalOnly { get; set; }

        internal InjectContext For(Type memberType, object identifier, bool optional)
        {
            return new InjectContext(Container, memberType, identifier, optional)
            {
                ObjectType = ObjectType,
                ObjectInstance = ObjectInstance,
                MemberName = MemberName,
                LocalOnly = LocalOnly
            };
        }
    }
}
