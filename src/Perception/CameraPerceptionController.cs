/*
 * Exposes a serialized ceiling sensor through ICameraPerceptionController. It forwards tunnel
 * notifications, the ceiling-changed event, the roofed state and the enabled flag directly to that
 * sensor.
 */
using Perception.Sensor;
using System;
using UnityEngine;

namespace Perception
{
    public class CameraPerceptionController : BasePerceptionController, ICameraPerceptionController
    {
        [SerializeField]
        private CeilingSensor ceilingSensor;

        public override void OnTunnel()
        {
            ceilingSensor.OnTunnel();
        }

        #region ICameraPerceptionController

        /// <summary>
        /// The custom add and remove accessors store subscribers on the sensor's own event, so
        /// listeners are invoked by CeilingSensor.OnTunnel rather than by this class.
        /// </summary>
        public event Action<bool> OnCeilingChanged
        {
            add
            {
                ceilingSensor.onCeilingChanged += value;
            }
            remove
            {
                ceilingSensor.onCeilingChanged -= value;
            }
        }

        public bool IsRoofed
        {
            get
            {
                return ceilingSensor.IsIn;
            }
        }

        public bool IsCeilingSensorEnabled
        {
            get
            {
                return ceilingSensor.enabled;
            }
            set
            {
                ceilingSensor.enabled = value;
            }
        }

        #endregion
    }
}
