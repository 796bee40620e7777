/*
 * Providers and subscribers each expose a settable EventHUB reference.
 */
namespace TellaDor.ZMS {
public interface IZMSProvider	{
	EventHUB eventAggregator { get; set; }
}

public interface IZMSSubscriber	{
	EventHUB eventAggregator { get; set; }
}
}
