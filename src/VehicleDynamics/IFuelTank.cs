/*
 * Fuel tank contract: capacity, quantity, fill rate and range, plus consumption and CO2 figures
 * given as instant, mean and accumulated values. It also has level checks from full down to
 * reserve, an OnReserve event, and setters that fill or empty the tank.
 */
using System;

namespace VehicleDynamics
{
    public interface IFuelTank
    {
        float FuelRate { get; }

        bool SufficientSpeed { get; }

        bool SufficientMeanSpeed { get; }

        float Consumption { get; }

        float ConsumptionInLitersPerHour { get; }
        float MeanConsumption { get; }
        float DeltaConsumption { get; }
        float AccumulatedConsumption { get; }
        float EmissionsCo2 { get; }
        float AccumulateEmissionsCo2InKg { get; }
        float EmissionsInGramsPerKm { get; }
        float MeanEmissionsInGramsPerKm { get; }
        float Capacity { get; }
        float Quantity { get; }
        float FillRate { get; }
        float Range { get; }

        bool IsFull();

        bool IsEmpty();

        bool IsFine();

        bool IsMedium();

        bool IsReserve();

        event Action OnReserve;

        void SetFull();

        void SetEmpty();

        void SetFillRate(float rate);
    }
}
