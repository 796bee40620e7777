/*
 * Publish and subscribe hub keyed by message type; each subscription can change a message in place
 * through a ref filter and is disposable.
 */
namespace TellaDor.ZMS {
public interface IEventHUB {
	void Publish<TMessageType>(TMessageType message);
	Subscription<TMessageType> Subscribe<TMessageType>(System.Action<TMessageType> action);
	void UnSubscribe<TMessageType>(Subscription<TMessageType> subscription);
}

public interface IMessageFilter<TMessageType> {
	void ApplyFilter(ref TMessageType message);
}

public interface ISubscription<TMessageType> : IMessageFilter<TMessageType>, System.IDisposable {
	System.Action<TMessageType> CreateAction();
}
}
