// Stand-in for Zenject 5's injection attributes ([Inject], [InjectOptional]) and ZenjectException.
using System;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field
        | AttributeTargets.Property | AttributeTargets.Parameter)]
    public abstract class InjectAttributeBase : Attribute
    {
        /// <summary>Binding identifier the member asks for (null: the binding without id).</summary>
        public object Id { get; set; }

        public bool Optional { get; set; }
    }

    /// <summary>Marks a constructor, method, field, property or parameter for injection.</summary>
    public class InjectAttribute : InjectAttributeBase
    {
    }

    /// <summary>Like [Inject], but a missing binding leaves the member as it is (or null).</summary>
    public class InjectOptionalAttribute : InjectAttributeBase
    {
        public InjectOptionalAttribute()
        {
            Optional = true;
        }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }

        public ZenjectException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
