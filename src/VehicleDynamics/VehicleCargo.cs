using System;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The load a vehicle carries: a share of its payload (kg) on top of its tare, placed along the
    /// three axes of the load space, and for a liquid its viscosity. A new load share is reached at
    /// loadingRate per second (the load is changing meanwhile); OnLoadChanged is raised when it is
    /// reached and when the load is moved.
    /// </summary>
    public class VehicleCargo : MonoBehaviour, ICargo
    {
        [SerializeField] private Cargo.Type type = Cargo.Type.Solid;
        [SerializeField] private float tare = 8000f;
        [SerializeField] private float payload = 18000f;
        [SerializeField] private float loadingRate = 0.5f;

        private float fillLevel;
        private float targetFillLevel;
        private Cargo.LoadPosition longitudinalPosition = Cargo.LoadPosition.Middle;
        private Cargo.LoadPosition verticalPosition = Cargo.LoadPosition.Middle;
        private Cargo.LoadPosition lateralPosition = Cargo.LoadPosition.Middle;
        private Cargo.ViscosityMode viscosity = Cargo.ViscosityMode.Medium;

        public event Action OnLoadChanged;

        public Cargo.Type Type { get { return type; } }

        public float Tare { get { return tare; } }

        public float Payload { get { return payload; } }

        public float LoadWeight { get { return payload * fillLevel; } }

        public float WholeWeight { get { return tare + LoadWeight; } }

        public bool IsLoadChanging { get { return fillLevel != targetFillLevel; } }

        public Cargo.LoadPosition LongitudinalPosition { get { return longitudinalPosition; } }

        public Cargo.LoadPosition VerticalPosition { get { return verticalPosition; } }

        public Cargo.LoadPosition LateralPosition { get { return lateralPosition; } }

        public Cargo.ViscosityMode Viscosity { get { return viscosity; } }

        public bool IsFull()
        {
            return fillLevel >= 1f;
        }

        public bool IsEmpty()
        {
            return fillLevel <= 0f;
        }

        public float FillLevel()
        {
            return fillLevel;
        }

        public void SetLoad(float percentage, Cargo.LoadPosition lateral, Cargo.LoadPosition vertical, Cargo.LoadPosition longitudinal)
        {
            lateralPosition = lateral;
            verticalPosition = vertical;
            longitudinalPosition = longitudinal;
            SetLoadPercentage(percentage);
        }

        /// <summary>
        /// The share of the payload to carry, 0..1.
        /// </summary>
        public void SetLoadPercentage(float percentage)
        {
            targetFillLevel = Mathf.Clamp01(percentage);
        }

        public void SetLongitudinalPosition(Cargo.LoadPosition newPos)
        {
            longitudinalPosition = newPos;
            LoadChanged();
        }

        public void SetVerticalPosition(Cargo.LoadPosition newPos)
        {
            verticalPosition = newPos;
            LoadChanged();
        }

        public void SetLateralPosition(Cargo.LoadPosition newPos)
        {
            lateralPosition = newPos;
            LoadChanged();
        }

        public void SetViscosity(Cargo.ViscosityMode viscosity)
        {
            this.viscosity = viscosity;
        }

        /// <summary>
        /// Puts the load (this object) at the pose.
        /// </summary>
        public void Reposition(Vector3 position, Quaternion rotation)
        {
            transform.SetPositionAndRotation(position, rotation);
        }

        private void Update()
        {
            if (!IsLoadChanging)
            {
                return;
            }
            fillLevel = Mathf.MoveTowards(fillLevel, targetFillLevel, loadingRate * Time.deltaTime);
            if (!IsLoadChanging)
            {
                LoadChanged();
            }
        }

        private void LoadChanged()
        {
            if (OnLoadChanged != null)
            {
                OnLoadChanged();
            }
        }
    }
}
