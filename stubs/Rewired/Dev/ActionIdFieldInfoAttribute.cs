// Stand-in for Rewired's Rewired.Dev.ActionIdFieldInfoAttribute: on a constant of an action id class, the
// action's category and descriptive name. ReInput.mapping.AddActions reads it to build the action table.
using System;

namespace Rewired.Dev
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfoAttribute : Attribute
    {
        public string categoryName { get; set; }
        public string friendlyName { get; set; }
    }
}
