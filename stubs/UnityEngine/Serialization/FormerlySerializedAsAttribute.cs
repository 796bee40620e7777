// Stand-in for Unity's UnityEngine.Serialization.FormerlySerializedAsAttribute: the field's former name,
// also accepted by the prefab definition loader.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}
