// Stand-in for PlayMaker's variable types (HutongGames.PlayMaker.FsmBool, FsmFloat, FsmInt,
// FsmString, FsmEnum, FsmVector2, FsmObject, FsmGameObject): a Value and a Name.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// Unlike PlayMaker, where FsmBool, FsmInt and FsmString also convert implicitly from bool, int
    /// and string, in this stub only FsmFloat and FsmEnum do, so a plain value can't be assigned to
    /// these fields.
    /// </summary>
    public class FsmBool : NamedVariable
    {
        public bool Value { get; set; }

        internal override object RawValue
        {
            get { return Value; }
            set { Value = (bool)value; }
        }
    }

    public class FsmFloat : NamedVariable
    {
        public float Value { get; set; }

        internal override object RawValue
        {
            get { return Value; }
            set { Value = (float)value; }
        }

        public static implicit operator FsmFloat(float value)
        {
            return new FsmFloat { Value = value };
        }
    }

    public class FsmInt : NamedVariable
    {
        public int Value { get; set; }

        internal override object RawValue
        {
            get { return Value; }
            set { Value = (int)value; }
        }
    }

    public class FsmString : NamedVariable
    {
        public FsmString()
        {
            Value = string.Empty;
        }

        public string Value { get; set; }

        internal override object RawValue
        {
            get { return Value; }
            set { Value = (string)value; }
        }
    }

    public class FsmEnum : NamedVariable
    {
        public Enum Value { get; set; }

        internal override object RawValue
        {
            get { return Value; }
            set { Value = (Enum)value; }
        }

        public static implicit operator FsmEnum(Enum value)
        {
            return new FsmEnum { Value = value };
        }
    }

    public class FsmVector2 : NamedVariable
    {
        public Vector2 Value { get; set; }

        internal override object RawValue
        {
            get { return Value; }
            set { Value = (Vector2)value; }
        }
    }

    public class FsmObject : NamedVariable
    {
        public UnityEngine.Object Value { get; set; }

        internal override object RawValue
        {
            get { return Value; }
            set { Value = (UnityEngine.Object)value; }
        }
    }

    public class FsmGameObject : NamedVariable
    {
        public GameObject Value { get; set; }

        internal override object RawValue
        {
            get { return Value; }
            set { Value = (GameObject)value; }
        }
    }
}
