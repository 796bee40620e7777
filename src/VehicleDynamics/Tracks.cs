using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// A tracked machine's two tracks: each runs at its input's share (inputs scaled by 10000,
    /// -10000..10000) of maxTrackSpeed (m/s). Once the vehicle is ready it drives its tracks'
    /// animators (TracksDescriptor): the move clip runs the track its whole length in
    /// moveClipLength seconds, so its speed is the track's speed times moveClipLength / trackLength.
    /// </summary>
    public class Tracks : MonoBehaviour, ITracks, IUserVehicleReliant
    {
        private const float InputScale = 10000f;

        [SerializeField] private float maxTrackSpeed = 1.5f;

        private TracksDescriptor descriptor;
        private float leftSpeed;
        private float rightSpeed;

        public void SetUserVehicle(IUserVehicle userVehicle)
        {
            descriptor = userVehicle.GetComponentInVehicle<TracksDescriptor>();
        }

        public void SetLeftTrackInput(int input)
        {
            leftSpeed = TrackSpeed(input);
        }

        public void SetRightTrackInput(int input)
        {
            rightSpeed = TrackSpeed(input);
        }

        private float TrackSpeed(int input)
        {
            return Mathf.Clamp(input / InputScale, -1f, 1f) * maxTrackSpeed;
        }

        private void Update()
        {
            if (descriptor == null)
            {
                return;
            }
            float clipPerMetre = descriptor.moveClipLength / descriptor.trackLength;
            descriptor.leftTrack.speed = leftSpeed * clipPerMetre;
            descriptor.rightTrack.speed = rightSpeed * clipPerMetre;
        }
    }
}
