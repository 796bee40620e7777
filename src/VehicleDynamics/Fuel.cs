/*
 * Asset holding the fuel values BaseFuelTank reads: density in kilograms per litre, the air-fuel
 * ratio that divides the raw rate, and CO2 per litre.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class Fuel : ScriptableObject
    {
        [SerializeField]
        private float density;
        [SerializeField]
        private float airFuelRatio;

        [SerializeField]
        private float co2;

        public float Density
        {
            get { return density; }
        }

        public float AirFuelRatio
        {
            get { return airFuelRatio; }
        }

        public float Co2
        {
            get { return co2; }
        }
    }
}
