/*
 * Decoder point roles; SF is zero and Trap is four.
 */
namespace EverLaps.Decoder
{
    public enum Role
    {
        SF,
        Sector,
        PitIn,
        PitOut,
        Trap
    }
}
