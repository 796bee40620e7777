/*
 * Decoder message kinds, Connect at zero through InvalidateLap at five.
 */
namespace EverLaps.Decoder
{
    public enum MsgType
    {
        Connect,
        Passing,
        Disconnect,
        DecoderTimeRequest,
        DecoderTime,
        InvalidateLap
    }
}
