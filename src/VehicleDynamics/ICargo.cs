/*
 * Cargo contract: tare and payload figures, current load weight and fill level, where the load
 * sits on three axes and how viscous it is. OnLoadChanged and IsLoadChanging report changes to the
 * load.
 */
using System;
using UnityEngine;

namespace VehicleDynamics
{
    public interface ICargo
    {
        Cargo.Type Type { get; }

        float Tare { get; }

        float Payload { get; }

        bool IsFull();

        bool IsEmpty();

        float LoadWeight { get; }

        float WholeWeight { get; }

        float FillLevel();

        bool IsLoadChanging { get; }

        event Action OnLoadChanged;

        Cargo.LoadPosition LongitudinalPosition { get; }

       Cargo.LoadPosition VerticalPosition { get;  }

        Cargo.LoadPosition LateralPosition { get;  }

        Cargo.ViscosityMode Viscosity { get; }

        /// <summary>
        /// The parameter order is lateral, vertical, longitudinal, the reverse of the property
        /// order above. All three share Cargo.LoadPosition, so a swapped argument still compiles.
        /// </summary>
        void SetLoad(float percentage, Cargo.LoadPosition lateral, Cargo.LoadPosition vertical, Cargo.LoadPosition longitudinal);

        void SetLoadPercentage(float percentage);

        void SetLongitudinalPosition(Cargo.LoadPosition newPos);
        void SetVerticalPosition(Cargo.LoadPosition newPos);

        void SetLateralPosition(Cargo.LoadPosition newPos);

        void SetViscosity(Cargo.ViscosityMode viscosity);


        void Reposition(Vector3 position, Quaternion rotation);
    }
}
