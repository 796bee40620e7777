/*
 * Wraps one bus key as one telemetry column. The header name labels it, a converter pair chosen
 * from a value type turns the latest bus value into text and into a float, and a change
 * subscription keeps that latest value current. The public constructors subscribe at once. The
 * protected one only stores the bus and header, so subclasses can set their own fields first and
 * then call their overridden SubscribeToBus themselves. Numbers in text use the es-ES culture,
 * whose decimal separator is a comma, so 1.5 is written "1,5".
 */
using System.Globalization;
using UnityEngine;

namespace TellaDor.Services.Telemetry
{
    public class TelemetryData
    {
        /// <summary>
        /// Shared by every instance and subclass; the parts of one Vector3 value are joined with
        /// semicolons, which stay distinct from the comma decimals.
        /// </summary>
        protected static CultureInfo cultureInfo = new CultureInfo("es-ES");
        protected IDataBusService busService;
        DataBusKey key;
        protected string headerName;
        protected BabelSignal babelSignal;
        System.Func<object, string> parseAction;
        System.Func<object, float> toFloatAction;
        DataBusObject data;

        protected TelemetryData(IDataBusService dataBusService, string headerName)
        {
            busService = dataBusService;
            this.headerName = headerName;
            babelSignal = BabelSignal.CreateSignal(headerName);
        }

        /// <summary>
        /// Converters given here receive the raw Value, and the built-in ones below read a null as
        /// zero or false.
        /// </summary>
        public TelemetryData(IDataBusService busService, DataBusKey key, string headerName, System.Func<object, string> parseAction, System.Func<object, float> toFloatAction)
        {
            this.busService = busService;
            this.key = key;
            this.headerName = headerName;
            babelSignal = BabelSignal.CreateSignal(headerName);

            this.parseAction = parseAction;
            this.toFloatAction = toFloatAction;
            SubscribeToBus();
        }

        public TelemetryData(IDataBusService busService, DataBusKey key, string headerName, System.Type type) : this(busService, key, headerName, ToStringMethod(type), ToValueMethod(type))
        {
        }

        protected virtual void SubscribeToBus()
        {
            // Reading first lets ToValueString answer before any change arrives, and a key that
            // cannot be read falls back to an empty DataBusObject so data itself is never null.
            busService.TryRead(key, out data);
            if (ObjectUtil.IsNull(data))
            {
                data = new DataBusObject();
            }
            busService.SubscribeOnChangeValue(key, OnValueChanged);
        }

        /// <summary>
        /// A subclass made through the protected constructor subscribed its own keys (and leaves
        /// its own finalizer to release them); this one has no key to release then.
        /// </summary>
        ~TelemetryData()
        {
            if (ObjectUtil.IsNotNull(key))
            {
                busService.UnsubscribeOnChangeValue(key, OnValueChanged);
            }
        }

        public virtual string ToHeaderString()
        {
            return headerName;
        }

        public virtual BabelSignal ToBabelSignal()
        {
            return babelSignal;
        }

        public virtual string ToValueString()
        {
            return parseAction.Invoke(data.Value);
        }

        public virtual float ToValueFloat()
        {
            return toFloatAction.Invoke(data.Value);
        }

        /// <summary>
        /// Called by the bus on each change of the subscribed key; subclasses override it with
        /// their own storage.
        /// </summary>
        protected virtual void OnValueChanged(DataBusObject dataBusObject)
        {
            data = dataBusObject;
        }

        public static string ToVector3String(object value)
        {
            // Example: (1.5, 0, -2) becomes "1,5;0;-2".
            Vector3 vector = ObjectUtil.IsNull(value) ? Vector3.zero : (Vector3)value;
            return ToFloatString(vector.x) + ";" + ToFloatString(vector.y) + ";" + ToFloatString(vector.z);
        }

        public static string ToFloatString(object value)
        {
            return (ObjectUtil.IsNull(value) ? 0f : (float)value).ToString(cultureInfo);
        }

        public static string ToIntString(object value)
        {
            return (ObjectUtil.IsNull(value) ? 0 : (int)value).ToString(cultureInfo);
        }

        public static string ToBoolString(object value)
        {
            return (ObjectUtil.IsNull(value) ? false : (bool)value) ? "1" : "0";
        }

        public static float ToVector3Value(object value)
        {
            // Only x survives as a number, and y and z are dropped.
            return (ObjectUtil.IsNull(value) ? Vector3.zero : (Vector3)value).x;
        }

        public static float ToFloatValue(object value)
        {
            return ObjectUtil.IsNull(value) ? 0f : (float)value;
        }

        public static float ToIntValue(object value)
        {
            return ObjectUtil.IsNull(value) ? 0 : (int)value;
        }

        public static float ToBoolValue(object value)
        {
            return (ObjectUtil.IsNull(value) ? false : (bool)value) ? 1f : 0f;
        }

        static System.Func<object, string> ToStringMethod(System.Type type)
        {
            if (type == typeof(Vector3))
            {
                return ToVector3String;
            }
            if (type == typeof(float))
            {
                return ToFloatString;
            }
            if (type == typeof(int))
            {
                return ToIntString;
            }
            if (type == typeof(bool))
            {
                return ToBoolString;
            }
            // Any other type yields null, and ToValueString then fails with
            // NullReferenceException.
            return null;
        }

        static System.Func<object, float> ToValueMethod(System.Type type)
        {
            if (type == typeof(Vector3))
            {
                return ToVector3Value;
            }
            if (type == typeof(float))
            {
                return ToFloatValue;
            }
            if (type == typeof(int))
            {
                return ToIntValue;
            }
            if (type == typeof(bool))
            {
                return ToBoolValue;
            }
            // Handles the same four types as ToStringMethod; both must agree for a column to give
            // both outputs.
            return null;
        }
    }
}
