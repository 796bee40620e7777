/*
 * A pass-through filter: ApplyFilter leaves the message unchanged and ignores the wrapped filter.
 */
namespace TellaDor.ZMS
{
    public class RawFilter<TMessageType>:AbstractFilter<TMessageType>
    {
        public RawFilter(IMessageFilter<TMessageType> decorator) : base(decorator) {}
        public override void ApplyFilter(ref TMessageType message) {
        }
    }
}
