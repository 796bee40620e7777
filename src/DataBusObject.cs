/*
 * Pairs a DataBusKey with an untyped value and lets callers test the value's runtime type. A null
 * Value makes every Is check return false, and a string passes both IsString and IsIEnumerable.
 */
using System.Collections;
using UnityEngine;

public class DataBusObject
{
    public DataBusObject() { }

    public DataBusObject(DataBusKey id, object value)
    {
        Id = id;
        Value = value;
    }

    public DataBusKey Id { get; set; }
    public object Value { get; set; }

    public bool IsInt()
    {
        return Value is int;
    }

    public bool IsFloat()
    {
        return Value is float;
    }

    public bool IsString()
    {
        return Value is string;
    }

    public bool IsIEnumerable()
    {
        return Value is IEnumerable;
    }
}
