/*
 * Each frame reads the boom and bucket axes from the input service and passes each one to its
 * setter on the vehicle's IWheelLoader, found once in Init among its interior components. It uses
 * the same boom and bucket actions as the excavator module, so both machines answer to the same
 * controls.
 */
using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: the wheel loader's arm (boom and bucket axes).
    /// </summary>
    [Serializable]
    public class WheelLoaderInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int boomAxis = (int)Training.Input.RewiredActions.Boom;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int bucketAxis = (int)Training.Input.RewiredActions.Bucket;

        private IWheelLoader wheelLoader;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            wheelLoader = v.GetInteriorComponent<IWheelLoader>();
        }

        public override void Update()
        {
            wheelLoader.SetBoomInput(inputService.GetAxis(boomAxis));
            wheelLoader.SetBucketInput(inputService.GetAxis(bucketAxis));
        }
    }
}
