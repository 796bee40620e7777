/*
 * Each frame reads four axes from the input service and passes each one to its own setter on the
 * vehicle's IExcavator, which Init finds once among the vehicle's interior components. The axes
 * are independent. Every setter is called every frame, so an axis at rest still sends its current
 * value rather than leaving the last one in place.
 */
using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: the excavator's arm (swing, boom, stick and bucket axes).
    /// </summary>
    [Serializable]
    public class ExcavatorInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int swingAxis = (int)Training.Input.RewiredActions.Swing;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int boomAxis = (int)Training.Input.RewiredActions.Boom;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int stickAxis = (int)Training.Input.RewiredActions.Stick;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int bucketAxis = (int)Training.Input.RewiredActions.Bucket;

        private IExcavator excavator;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            // Update uses this reference on every call, so the vehicle must carry an IExcavator
            // before Update first runs.
            excavator = v.GetInteriorComponent<IExcavator>();
        }

        public override void Update()
        {
            excavator.SetSwingInput(inputService.GetAxis(swingAxis));
            excavator.SetBoomInput(inputService.GetAxis(boomAxis));
            excavator.SetStickInput(inputService.GetAxis(stickAxis));
            excavator.SetBucketInput(inputService.GetAxis(bucketAxis));
        }
    }
}
