using System;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// A snow plough's salt spreader: switched on and off (OnChangeSaltSpreaderStatus when it
    /// changes), it spreads at its level input (0..1) while on; the salt spread so far (kg) adds up
    /// at fullRate kg per second at level 1.
    /// </summary>
    public class SaltSpreader : MonoBehaviour, ISaltSpreader
    {
        [SerializeField] private float fullRate = 2f;

        private float input;
        private bool isOn;
        private float spreadAccumulated;

        public event Action OnChangeSaltSpreaderStatus;

        public float Input { get { return input; } }

        public bool IsOn { get { return isOn; } }

        public float SpreadRate { get { return isOn ? input : 0f; } }

        public float SpreadAccumulated { get { return spreadAccumulated; } }

        public void SetOn(bool isOn)
        {
            if (this.isOn == isOn)
            {
                return;
            }
            this.isOn = isOn;
            if (OnChangeSaltSpreaderStatus != null)
            {
                OnChangeSaltSpreaderStatus();
            }
        }

        public void SetSaltSpreaderInput(float input)
        {
            this.input = Mathf.Clamp01(input);
        }

        private void Update()
        {
            spreadAccumulated += SpreadRate * fullRate * Time.deltaTime;
        }
    }
}
