/*
 * Turns successive writes of one float bus key into a rate of change. Each write is compared with
 * the value and Time.time stored at the previous write, and the quotient is kept. The stored pair
 * is then replaced by the new one. It subscribes to writes rather than to changes, so a repeated
 * value still refreshes the rate.
 */
using UnityEngine;
namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// Reports how fast a float bus value changes, in units per second of Time.time between two bus
    /// writes (0 while the value is written unchanged).
    /// </summary>
    public class DeltaTelemetryData : TelemetryData
    {
        private struct Data
        {
            public float dataValue;
            public float timeStamp;

            public Data(float dataValue, float timeStamp)
            {
                this.dataValue = dataValue;
                this.timeStamp = timeStamp;
            }
        }

        DataBusKey key;
        Data previousData;

        float delta;

        /// <summary>
        /// The key is set before SubscribeToBus runs because the subscription uses it, and the
        /// protected base constructor does not subscribe on its own.
        /// </summary>
        public DeltaTelemetryData(IDataBusService dataBusService, DataBusKey key, string headerName) : base(dataBusService, headerName)
        {
            this.key = key;
            SubscribeToBus();
        }
        ~DeltaTelemetryData()
        {
            busService.UnsubscribeOnWriteValue(key, OnValueChanged);
        }
        protected override void SubscribeToBus()
        {
            busService.SubscribeOnWriteValue(key, OnValueChanged);
        }

        protected override void OnValueChanged(DataBusObject dataBusObject)
        {
            if(ObjectUtil.IsNull(previousData))
            {
                UpdatePreviousData(dataBusObject);
            }
            // Example: a write of 10 at Time.time 2, then 13 at Time.time 2.5, gives (13 - 10) /
            // 0.5 = 6.
            CalculateDelta((float)dataBusObject.Value);
            UpdatePreviousData(dataBusObject);
        }

        private void UpdatePreviousData(DataBusObject dataBusObject)
        {
            previousData = new Data((float)dataBusObject.Value, Time.time);
        }

        private void CalculateDelta(float currentValue)
        {
            delta = (currentValue - previousData.dataValue) / (Time.time - previousData.timeStamp);
        }

        public override string ToValueString()
        {
            return delta.ToString(cultureInfo);
        }

        public override float ToValueFloat()
        {
            return delta;
        }
    }
}
