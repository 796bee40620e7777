using System;

namespace Perception.Sensor
{
    /// <summary>
    /// Base of the sensors a perception controller holds as serialised fields: the controller
    /// updates each every frame and finalises it with the scene; a sensor not enabled (as set in
    /// the inspector or by the controller) does no work in its update.
    /// </summary>
    [Serializable]
    public abstract class SensorBase
    {
        public bool enabled;

        public abstract void Update();

        public abstract void FinalizeInScene();
    }
}
