/*
 * Combines several bus keys into one telemetry column. The constructor seeds a dictionary with
 * each key's current bus value, or an empty DataBusObject, then subscribes to changes that
 * overwrite the entry for the changed key. When a value is requested, all stored values are passed
 * as an array to the two functions given at construction, one producing text and one a number. The
 * static Evaluate methods are ready-made functions of that kind for bool inputs, where a null
 * counts as false.
 */
using System.Linq;
using System.Collections.Generic;

namespace TellaDor.Services.Telemetry
{
    public class MultipleTelemetryData : TelemetryData
    {
        System.Func<object[], string> parseAction;
        System.Func<object[], float> valueAction;
        Dictionary<DataBusKey, DataBusObject> busData;

        /// <summary>
        /// A key repeated in keys makes Dictionary.Add throw. busData must be filled before
        /// SubscribeToBus runs, since that method walks its keys.
        /// </summary>
        public MultipleTelemetryData(IDataBusService busService, DataBusKey[] keys, string headerName, System.Func<object[], string> parseAction, System.Func<object[], float> valueAction) : base(busService, headerName)
        {
            busData = new Dictionary<DataBusKey, DataBusObject>();
            foreach (var key in keys)
            {
                DataBusObject data;
                busService.TryRead(key, out data);
                if (ObjectUtil.IsNull(data))
                {
                    data = new DataBusObject();
                }
                busData.Add(key, data);
            }
            this.parseAction = parseAction;
            this.valueAction = valueAction;
            SubscribeToBus();
        }

        ~MultipleTelemetryData()
        {
            foreach (var key in busData.Keys)
            {
                busService.UnsubscribeOnChangeValue(key, OnValueChanged);
            }
        }
        protected override void SubscribeToBus()
        {
            foreach (var key in busData.Keys)
            {
                busService.SubscribeOnChangeValue(key, OnValueChanged);
            }
        }
        protected override void OnValueChanged(DataBusObject dataBusObject)
        {
            // The indexer uses the object's Id, so the update lands on the matching key's entry;
            // an Id that is not among the keys would add a new entry.
            busData[dataBusObject.Id] = dataBusObject;
        }
        public override string ToValueString()
        {
            return parseAction.Invoke(busData.Values.Select(busObject => busObject.Value).ToArray());
        }
        public override float ToValueFloat()
        {
            return valueAction.Invoke(busData.Values.Select(busObject => busObject.Value).ToArray());
        }
        public static string EvaluateAsANDString(object[] value)
        {
            // Any null or false input gives "0", and a non-null value that is not a bool makes the
            // cast throw.
            return value.Any(val => ObjectUtil.IsNull(val) || (bool)val == false) ? "0" : "1";
        }

        public static string EvaluateAsORString(object[] value)
        {
            return value.Any(val => ObjectUtil.IsNotNull(val) && (bool)val == true) ? "1" : "0";
        }

        public static string EvaluatePositionString(object[] value)
        {
            string valueString = "0";
            for (int index = 0; index < value.Length; index++)
            {
                if (ObjectUtil.IsNotNull(value[index]) && (bool)value[index] == true)
                {
                    valueString = (index + 1).ToString();
                }
            }
            return valueString;
        }

        public static float EvaluateAsANDFloat(object[] value)
        {
            return value.Any(val => ObjectUtil.IsNull(val) || (bool)val == false) ? 0f : 1f;
        }

        public static float EvaluateAsORFloat(object[] value)
        {
            return value.Any(val => ObjectUtil.IsNotNull(val) && (bool)val == true) ? 1f : 0f;
        }

        /// <summary>
        /// Returns the 1-based position of the first true input: [false, true] gives 2 and [true,
        /// true] gives 1.
        /// </summary>
        public static float EvaluatAsIncrementalValueDependingOnPosition(object[] value)
        {
            for (int index = 0; index < value.Length; index++)
            {
                if (ObjectUtil.IsNotNull(value[index]) && (bool)value[index] == true)
                {
                    return index + 1;
                }
            }
            return 0f;
        }

        /// <summary>
        /// Unlike the method above, the last true input wins, so [true, true] gives 2;
        /// EvaluatePositionString gives the same result as text.
        /// </summary>
        public static float EvaluatAsIncrementalValueDependingOnPositionPriority(object[] value)
        {
            float valueToReturn = 0f;
            for (int index = 0; index < value.Length; index++)
            {
                if (ObjectUtil.IsNotNull(value[index]) && (bool)value[index] == true)
                {
                    valueToReturn = index + 1;
                }
            }
            return valueToReturn;
        }
    }
}
