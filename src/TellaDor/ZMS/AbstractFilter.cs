/*
 * Base for message filters that wrap another filter. ApplyFilter takes the message by reference,
 * so a filter can replace it.
 */
namespace TellaDor.ZMS
{
    public abstract class AbstractFilter<TMessageType> : IMessageFilter<TMessageType>
    {
        protected IMessageFilter<TMessageType> decorator;
        public AbstractFilter(IMessageFilter<TMessageType> decorator) {
            this.decorator = decorator;
        }
        public abstract void ApplyFilter(ref TMessageType message);
    }
}
