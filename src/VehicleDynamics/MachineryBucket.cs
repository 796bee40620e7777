using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// A machine's bucket as its lever moves it: the bucket's diggers (SandManipulator) and its
    /// container dig while the lever curls it in (input above 0), throw while the lever opens it
    /// (below 0) and hold with the lever at rest. The bucket is found anywhere in the machine's
    /// vehicle (its 3D model holds it).
    /// </summary>
    public static class MachineryBucket
    {
        /// <summary>
        /// Sets the state the lever's input asks for when it is not the state given, and returns it.
        /// </summary>
        public static TContainerState Follow(Component machine, float input, TContainerState state)
        {
            TContainerState next = input > 0f ? TContainerState.DIGG : input < 0f ? TContainerState.THROW : TContainerState.HOLD;
            if (next == state)
            {
                return state;
            }

            Component vehicle = (Component)machine.GetComponentInParent<IVehicle>() ?? machine;
            foreach (SandManipulator digger in vehicle.GetComponentsInChildren<SandManipulator>())
            {
                digger.SetContainerState(next);
            }
            foreach (CCargoContainer container in vehicle.GetComponentsInChildren<CCargoContainer>())
            {
                container._containerState = next;
            }
            return next;
        }
    }
}
