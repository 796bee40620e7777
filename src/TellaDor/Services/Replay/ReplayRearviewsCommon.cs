/*
 * Rearview actions stored as short values in replay records; None triggers nothing.
 */
namespace TellaDor.Services.Replay
{
    public class ReplayRearviewsCommon
    {
        public enum RearviewActions : short
        {
            RightOn,
            RightOff,
            LeftOn,
            LeftOff,
            None
        }
    }
}
