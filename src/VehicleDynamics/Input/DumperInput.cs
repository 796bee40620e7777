/*
 * Each frame reads the dump axis from the input service and passes it to the vehicle's IDumper,
 * which Init finds once among the vehicle's interior components.
 */
using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: the dumper's body (dump axis).
    /// </summary>
    [Serializable]
    public class DumperInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int dumpAxis = (int)Training.Input.RewiredActions.Dump;

        private IDumper dumper;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            // Update uses this reference on every call without checking it, so a vehicle given
            // this module must carry an IDumper.
            dumper = v.GetInteriorComponent<IDumper>();
        }

        public override void Update()
        {
            dumper.SetDumpInput(inputService.GetAxis(dumpAxis));
        }
    }
}
