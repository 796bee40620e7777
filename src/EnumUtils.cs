using System;
using System.Collections.Generic;

public static class EnumUtils
{
    /// <summary>
    /// Every value of the enum, in the order of their numbers.
    /// </summary>
    public static IEnumerable<T> GetValues<T>()
    {
        return (T[])Enum.GetValues(typeof(T));
    }

    /// <summary>
    /// True when the mask has the bit of the value set. Masks of this kind keep a value v as bit
    /// (1 &lt;&lt; v), as the traffic lanes keep the vehicle types they allow.
    /// </summary>
    public static bool HasValue(object mask, object value)
    {
        int bit = Convert.ToInt32(value);
        return (Convert.ToInt64(mask) & (1L << bit)) != 0;
    }
}
