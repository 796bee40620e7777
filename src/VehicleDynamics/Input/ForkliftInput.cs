/*
 * Input host whose only module is the fork input.
 */
using UnityEngine;
using Zenject;

namespace VehicleDynamics.Input
{
    public class ForkliftInput : BaseInput
    {
        public ForkInput forkInput;
    }
}
