/*
 * Estimates how steady the vehicle is from how fast each wheel's suspension compression changes,
 * and turns that into a debounced isStable flag. Each Sample first computes stability as the mean
 * per-second change of clamped compression across all wheels. It then updates a FilteredSignalEdge
 * whose condition is stability below minStability, and the edge's OnHigh and OnLow events set
 * isStable. SetVehiclePhysics must be called first, because it sizes the per-wheel history and
 * creates the edge detector.
 */
using System;
using UnityEngine;

namespace VehicleDynamics.Sensor
{
    [Serializable]
    public class Suspension : ISensor, IVehiclePhysicsReliant
    {
        private VehiclePhysics.VehicleBase vehicle;
        /// <summary>
        /// Holds the previous clamped compression for each wheel, indexed like vehicle.wheelState;
        /// SetVehiclePhysics sizes it to wheelCount.
        /// </summary>
        private float[] lastSupensionCompression;
        [HideInInspector]
        public bool isStable;
        private FilteredSignalEdge suspensionCurveAnalysis;
        [Range(0.01f, 0.25f)]
        public float minStability = 0.15f;
        [Range(0.1f, 2f)]
        public float minStabilityTime = 0.5f;
        [HideInInspector]
        public float stability = 1f;
        private bool wheelsInitialized = false;

        public void Sample()
        {
            ComputeStability();
            suspensionCurveAnalysis.Update();
        }

        /// <summary>
        /// Stability is based on the mean rate of suspension compression changes. When is low means vehicle is stable
        /// </summary>
        private void ComputeStability()
        {
            if (!CheckVehicleReady())
            {
                // Until the vehicle is ready, stability stays at 1. That is above the 0.25 top of
                // the minStability range, so the stable condition stays false.
                stability = 1f;
                return;
            }
            float sum = 0;
            for (int i = 0; i < vehicle.wheelCount; i++)
            {
                float suspensionCompression = vehicle.wheelState[i].suspensionCompression;
                suspensionCompression = Mathf.Clamp01(suspensionCompression);
                float deltaSuspCompr = Mathf.Abs(suspensionCompression - lastSupensionCompression[i]);
                // This converts the change into a rate. For example, a change of 0.01 over a 0.02
                // s frame gives 0.5 per second.
                deltaSuspCompr /= Time.deltaTime;
                sum += deltaSuspCompr;
                lastSupensionCompression[i] = suspensionCompression;
            }
            stability = sum / vehicle.wheelCount;
        }

        private bool CheckVehicleReady()
        {
            if (!vehicle.initialized)
                return false;
            if (wheelsInitialized)
                return true;
            // Readiness needs every wheel's compression to be above 0.05. Once it is reached it is
            // cached, and later calls return true without checking again.
            bool init = true;
            for (int i = 0; i < vehicle.wheelCount; i++)
            {
                float suspensionCompression = vehicle.wheelState[i].suspensionCompression;
                suspensionCompression = Mathf.Clamp01(suspensionCompression);
                init = init && (suspensionCompression > 0.05f);
            }
            wheelsInitialized = init;
            return init;
        }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase v)
        {
            vehicle = v;
            lastSupensionCompression = new float[vehicle.wheelCount];
            // The condition is a lambda, so each Update reads the current stability and
            // minStability values.
            suspensionCurveAnalysis = new FilteredSignalEdge(() => stability < minStability, minStabilityTime, 0.2f);
            suspensionCurveAnalysis.OnHigh += () => isStable = true;
            suspensionCurveAnalysis.OnLow += () => isStable = false;
        }
    }
}
