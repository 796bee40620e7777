using Perception.Stimulus;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.Sensor
{
    /// <summary>
    /// Tells whether a power line (an entity tagged PowerLine) is among the sight stimuli, as of
    /// its last update.
    /// </summary>
    [Serializable]
    public class PowerLineSensor : SensorBase
    {
        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }

        public bool PowerLineDetected { get; private set; }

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

            PowerLineDetected = EntitiesDetected.Any(entity => ObjectUtil.IsNotNull(entity.multiTag) && entity.multiTag.Tags.Contains(Tags.PowerLine));
        }

        public override void FinalizeInScene()
        {
        }
    }
}
