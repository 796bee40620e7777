/*
 * Simulates a vehicle fuel tank on each physics step. A subclass supplies the raw fuel rate,
 * speed, on state and fuel cut-off, and the base turns these into litres used, CO2, remaining
 * quantity, per-100-km figures, running means, range and totals. The order in FixedUpdate matters:
 * fuelRate and deltaConsumptionInLiters are computed first because the later steps read them. The
 * cut-off follows the quantity update, so it reflects this step's level. Means are updated before
 * range, so range uses the current mean. Awake builds the reserve detector and sets minSpeed
 * before calling the subclass's Init.
 */
using System;
using UnityEngine;
using Zenject;

namespace VehicleDynamics
{
    public abstract class BaseFuelTank : MonoBehaviour, IFuelTank
    {
        [SerializeField]
        private Fuel fuel;

        private float fuelRate;
        private float consumptionInLitersPerHour;
        private float deltaConsumptionInLiters;
        private float accumulatedConsumptionInLiters;

        private float consumption;

        /// <summary>
        /// Divides the raw vehicle rate together with the fuel's air-fuel ratio: a raw 36 with
        /// factor 3.6 and ratio 10 gives a rate of 1.
        /// </summary>
        [SerializeField]
        private float consumptionCorrectionFactor = 3.6f;
        private TinyMean meanFuelRate = new TinyMean();
        private TinyMean meanConsumption = new TinyMean();

        [SerializeField]
        private float capacity;

        [SerializeField]
        private float quantity;

        [SerializeField]
        private float fillRate = 1f;

        /// <summary>
        /// Distance left is quantity over mean consumption per 100 km, times 100; for example, 20
        /// litres at 10 gives 200. A mean of 0 yields infinity, or NaN with an empty tank.
        /// </summary>
        private float range;

        /// <summary>
        /// Thresholds on fillRate, which runs from 0 to 1: above fineRate is fine, below
        /// reserveRate is reserve, and anything between is medium.
        /// </summary>
        [SerializeField]
        private float fineRate;
        [SerializeField]
        private float reserveRate;

        public float FuelRate
        {
            get { return fuelRate; }
        }

        public bool SufficientSpeed
        {
            get { return sufficientSpeed; }
        }

        public bool SufficientMeanSpeed
        {
            get { return sufficientMeanSpeed; }
        }

        public float Consumption
        {
            get { return consumption; }
        }

        public float ConsumptionInLitersPerHour
        {
            get { return consumptionInLitersPerHour; }
        }

        public float DeltaConsumption
        {
            get { return deltaConsumptionInLiters; }
        }

        public float AccumulatedConsumption
        {
            get { return accumulatedConsumptionInLiters; }
        }

        FilteredSignalEdge OnReserveDetector;
        public event Action OnReserve;

        float emissionsCo2;
        float accumulateEmissionsCo2InKg;
        float emissionsCo2InGramsPerKm;
        TinyMean meanEmissionsCo2InGramsPerKm = new TinyMean();

        public float EmissionsCo2
        {
            get { return emissionsCo2; }
        }

        public float AccumulateEmissionsCo2InKg
        {
            get { return accumulateEmissionsCo2InKg; }
        }

        public float MeanConsumption
        {
            get { return meanConsumption.Mean; }
        }

        public float EmissionsInGramsPerKm
        {
            get { return emissionsCo2InGramsPerKm; }
        }

        public float MeanEmissionsInGramsPerKm
        {
            get { return meanEmissionsCo2InGramsPerKm.Mean; }
        }

        bool sufficientSpeed;
        bool sufficientMeanSpeed;
        float speed;

        TinyMean meanSpeed = new TinyMean();

        /// <summary>
        /// Replaced in Awake by the subclass's GetMinSpeed.
        /// </summary>
        float minSpeed = 3;

        public float Capacity { get { return capacity; } }

        public float Quantity { get { return quantity; } }

        public float FillRate { get { return fillRate; } }

        public float Range { get { return range; } }

        protected abstract void Init();
        protected abstract float GetFuelRateFromVehicle();
        protected abstract void SetFuelFlowToVehicle();
        protected abstract float GetVehicleSpeed();
        protected abstract float GetMinSpeed();
        protected abstract bool IsVehicleOn();

        void Awake()
        {
            // Polled at the end of each FixedUpdate; its OnHigh runs FireOnReserve, which raises
            // OnReserve only on HighPulse.
            OnReserveDetector = new FilteredSignalEdge(IsReserve, .1f, .1f);
            OnReserveDetector.OnHigh += FireOnReserve;
            minSpeed = GetMinSpeed();
            Init();
        }

        void FixedUpdate()
        {
            CalculateFuelRate();
            CalculateEmissions();
            CalculateQuantity();
            SetFuelFlowToVehicle();
            CalculateMeasuresRelatedToSpeed();
            CalculateMeans();
            CalculateMeasuresRelatedToMeanSpeed();
            CalculateAccumulates();
            OnReserveDetector.Update();
        }

        void CalculateFuelRate()
        {
            fuelRate = GetFuelRateFromVehicle();

            fuelRate = fuelRate / (consumptionCorrectionFactor * fuel.AirFuelRatio);
            fuelRate = Mathf.Max(0, fuelRate);

            // l/s * s -> l, s = Time.fixedDeltaTime = // 1/50 s
            deltaConsumptionInLiters = ConvertGramsToLiters(fuelRate * Time.deltaTime, fuel.Density);

            //l/s -> l/h
            consumptionInLitersPerHour = ConvertGramsPerSecondsToLitersPerHour(fuelRate, fuel.Density);
        }

        void CalculateEmissions()
        {
            // l * kg/l = kg, * 1000 -> g
            emissionsCo2 = deltaConsumptionInLiters * fuel.Co2 * 1000;
        }

        void CalculateQuantity()
        {
            // Clamped, so the tank never goes below 0, and fillRate follows the new quantity.
            SetQuantity(quantity - deltaConsumptionInLiters);
        }

        void CalculateMeasuresRelatedToSpeed()
        {
            speed = GetVehicleSpeed();
            speed = Mathf.Abs(speed);
            // Absolute speed lets reversing count. At or below minSpeed, consumption is 0, which
            // also keeps the per-100-km division away from zero speed.
            sufficientSpeed = speed > minSpeed;

            // A rate of 2 at 10 m/s with density 0.8 gives 2 * 100 / 8 = 25 litres per 100 km.
            consumption = sufficientSpeed ? ConvertGramsPerSecondsToLitersPer100Km(fuelRate, speed, fuel.Density) : 0;

            //l/100Km * kg / l = kg/100km = kg/100 * km
            emissionsCo2InGramsPerKm = consumption * fuel.Co2;
            // 25 litres per 100 km with Co2 2.5 gives 62.5 kg per 100 km, which times 10 is 625
            // g/km.
            emissionsCo2InGramsPerKm = emissionsCo2InGramsPerKm * 10;  // kg/100 * km -> Gramos/km
        }

        void CalculateMeans()
        {
            // Means only advance while the vehicle is on, so time spent off leaves them unchanged;
            // totals still accumulate below.
            if (!IsVehicleOn())
            {
                return;
            }
            meanSpeed.Add(speed);
            meanFuelRate.Add(fuelRate);
            meanConsumption.Add(consumption);
            meanEmissionsCo2InGramsPerKm.Add(emissionsCo2InGramsPerKm);
        }

        void CalculateMeasuresRelatedToMeanSpeed()
        {
            sufficientMeanSpeed = meanSpeed.Mean > minSpeed;
            range = quantity / MeanConsumption;
            range *= 100;
        }

        void CalculateAccumulates()
        {
            accumulateEmissionsCo2InKg += emissionsCo2 / 1000;
            accumulatedConsumptionInLiters += deltaConsumptionInLiters;
        }

        public void SetFull()
        {
            SetFillRate(1);
        }

        public void SetEmpty()
        {
            SetFillRate(0);
        }

        public void SetFillRate(float rate)
        {
            SetQuantity(capacity * rate);
        }

        /// <summary>
        /// Every quantity change passes through here. With capacity 0, fillRate is 0/0, which is
        /// NaN.
        /// </summary>
        void SetQuantity(float newQuantity)
        {
            quantity = Mathf.Clamp(newQuantity, 0, capacity);
            fillRate = quantity / capacity;
        }

        public bool IsFull()
        {
            return Mathf.Approximately(fillRate, 1);
        }

        public bool IsEmpty()
        {
            return Mathf.Approximately(fillRate, 0);
        }

        public bool IsFine()
        {
            return fillRate > fineRate;
        }

        public bool IsReserve()
        {
            return fillRate < reserveRate;
        }

        public bool IsMedium()
        {
            return !IsFine() && !IsReserve();
        }

        void FireOnReserve()
        {
            if (OnReserveDetector.HighPulse)
                if (OnReserve != null)
                    OnReserve();
        }

        void OnDestroy()
        {
            if (OnReserveDetector != null)
            {
                OnReserveDetector.OnHigh -= FireOnReserve;
            }
        }

        public static float ConvertGramsPerSecondsToLitersPer100Km(float gramsPerSeconds, float speedInMeterPerSeconds, float densityInKgPerLiter)
        {
            return gramsPerSeconds * 100 / (densityInKgPerLiter * speedInMeterPerSeconds);
        }

        public static float ConvertGramsPerSecondsToLitersPerHour(float gramsPerSeconds, float densityInKgPerLiter)
        {
            return gramsPerSeconds * 3.6f / densityInKgPerLiter;
        }

        public static float ConvertGramsToLiters(float grams, float densityInKgPerLiter)
        {
            return grams / (1000 * densityInKgPerLiter);
        }
    }
}
