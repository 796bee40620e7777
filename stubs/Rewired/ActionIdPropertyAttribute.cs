// Stand-in for Rewired's ActionIdPropertyAttribute: marks a field holding an action id, naming the class of
// action id constants the inspector offers. Nothing reads it at run time.
using System;

namespace Rewired
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdPropertyAttribute : UnityEngine.PropertyAttribute
    {
        public ActionIdPropertyAttribute(Type type)
        {
            this.type = type;
        }

        public Type type { get; }
    }
}
