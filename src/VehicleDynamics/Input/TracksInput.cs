using System;
using UnityEngine;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: the tracks, driven by a forwards and a sideways axis. Turning speeds one
    /// track up and the other down (e.g. forwards 0.5 and sideways 0.5 give left 1 and right 0),
    /// each clamped to -1..1 and scaled like the other vehicle inputs.
    /// </summary>
    [Serializable]
    public class TracksInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int forwardsAxis = (int)Training.Input.RewiredActions.TracksForwards;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int sidewaysAxis = (int)Training.Input.RewiredActions.TracksSideways;

        private ITracks tracks;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            tracks = v.GetInteriorComponent<ITracks>();
        }

        public override void FixedUpdate()
        {
            var forwards = inputService.GetAxis(forwardsAxis);
            var sideways = inputService.GetAxis(sidewaysAxis);
            tracks.SetLeftTrackInput(Utils.Float2ODBII(Mathf.Clamp(forwards + sideways, -1f, 1f), 10000f));
            tracks.SetRightTrackInput(Utils.Float2ODBII(Mathf.Clamp(forwards - sideways, -1f, 1f), 10000f));
        }
    }
}
