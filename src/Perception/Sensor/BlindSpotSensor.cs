/*
 * Flags entities seen in a vehicle's blind spots, using a sight-stimulus sequence supplied through
 * Init. Each enabled Update clears the left and right flags. It then marks a side for every entity
 * within maxDistance whose absolute angle lies in the blindSpotAngle range, and combines both
 * sides into detectedEntity.
 */
using Perception.Stimulus;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Perception.Sensor
{
    [Serializable]
    public class BlindSpotSensor : SensorBase
    {
        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }

        [Range(0.1f, 10)]
        public float maxDistance;
        public Vector2 blindSpotAngle;

        [HideInInspector]
        public bool detectedOnTheLeft;
        [HideInInspector]
        public bool detectedOnTheRight;
        [HideInInspector]
        public bool detectedEntity;

        /// <summary>
        /// Must run before the first enabled Update, because Update enumerates this sequence. A
        /// lazy sequence is re-read on every Update.
        /// </summary>
        public void Init(IEnumerable<SightStimulus> entitiesDetected)
        {
            EntitiesDetected = entitiesDetected;
        }

        public override void Update()
        {
            if (!enabled)
            {
                return;
            }

            detectedOnTheLeft = false;
            detectedOnTheRight = false;

            foreach (SightStimulus entity in EntitiesDetected)
            {
                if (IsInBlindSpot(entity))
                {
                    // The sign of the angle picks the side: 0 or above counts as right, and
                    // negative counts as left. For example, an entity at -30 with a range of 20 to
                    // 60 sets detectedOnTheLeft.
                    if (entity.positionAngle >= 0)
                    {
                        detectedOnTheRight = true;
                    }
                    else
                    {
                        detectedOnTheLeft = true;
                    }
                }
            }
            detectedEntity = detectedOnTheLeft || detectedOnTheRight;
        }

        private bool IsInBlindSpot(SightStimulus entity)
        {
            if (entity.minDistance > maxDistance)
            {
                return false;
            }

            float positiveAngleEntity = Mathf.Abs(entity.positionAngle);
            return MathUtils.IsInRange(positiveAngleEntity, blindSpotAngle.x, blindSpotAngle.y);
        }

        public override void FinalizeInScene()
        {
        }
    }
}
