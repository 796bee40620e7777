/*
 * Flag options; None is zero and NoDepthTest is bit one, combinable bitwise.
 */
using System;

namespace ColliderView
{
    [Flags]
    public enum Options
    {
        None = 0,
        NoDepthTest = 1
    }
}
