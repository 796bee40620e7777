using Perception.Stimulus;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.Sensor
{
    /// <summary>
    /// Tells whether a expansion joint (an entity tagged ExpansionJoint) is among the sight stimuli, as of its last
    /// update.
    /// </summary>
    [Serializable]
    public class ExpansionJointSensor : SensorBase
    {
        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }

        public bool ExpasionJointDetected { get; private set; }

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

            ExpasionJointDetected = EntitiesDetected.Any(entity => ObjectUtil.IsNotNull(entity.multiTag) && entity.multiTag.Tags.Contains(Tags.ExpansionJoint));
        }

        public override void FinalizeInScene()
        {
        }
    }
}
