/*
 * Tracked drive contract taking one integer input each for the left and right tracks.
 */
namespace VehicleDynamics
{
    public interface ITracks
    {
        void SetLeftTrackInput(int input);

        void SetRightTrackInput(int input);
    }
}
