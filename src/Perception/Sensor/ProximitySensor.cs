using Perception.Stimulus;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Perception.Sensor
{
    /// <summary>
    /// Answers whether entities of some tags are seen around the vehicle, within an absolute angle
    /// range and a distance per side (as the blind-spot sensor: a positive angle is the right).
    /// </summary>
    [Serializable]
    public class ProximitySensor : SensorBase
    {
        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }

        /// <summary>
        /// Keeps the enumerable itself, so each question reads the current sight stimuli.
        /// </summary>
        public void Init(IEnumerable<SightStimulus> entitiesDetected)
        {
            EntitiesDetected = entitiesDetected;
        }

        /// <summary>
        /// A disabled sensor sees nothing. The angle range is x..y of the absolute position angle,
        /// e.g. x 0 and y 90 for anything ahead on either side.
        /// </summary>
        public bool HasEntitiesOfTypesAround(List<Tags> entityTag, Vector2 angle, float distanceFromRight, float distanceFromLeft)
        {
            if (!enabled)
            {
                return false;
            }

            return EntitiesDetected.Any(entity => ObjectUtil.IsNotNull(entity.multiTag)
                && entity.multiTag.Tags.Intersect(entityTag).Any()
                && MathUtils.IsInRange(Mathf.Abs(entity.positionAngle), angle.x, angle.y)
                && entity.minDistance <= (entity.positionAngle >= 0 ? distanceFromRight : distanceFromLeft));
        }

        /// <summary>
        /// Answers are computed when asked, so there is nothing to update.
        /// </summary>
        public override void Update()
        {
        }

        public override void FinalizeInScene()
        {
        }
    }
}
