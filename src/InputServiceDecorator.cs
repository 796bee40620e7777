/*
 * Base for input decorators: it holds an injected IInputService and forwards every query,
 * subscription and readiness property to it. A subclass overrides only the members it changes, and
 * decorators can wrap one another. Initialize, Tick and Dispose are empty virtual hooks for the
 * Zenject lifecycle. GlobalInitialization starts the wrapped service, and once that service raises
 * OnServiceReady, this object raises its own OnServiceReady with itself as the sender.
 */
using System;
using Zenject;
using TellaDor.Services;

public abstract class InputServiceDecorator : IInputService, ITickable, IDisposable, IGlobalService, IInitializable, IService
{
    [Inject]
    public IInputService decoratedService;

    protected InputServiceDecorator()
    {
    }

    public void GlobalInitialization()
    {
        // With no wrapped service, nothing is started and OnServiceReady is never raised.
        if (decoratedService != null)
        {
            // Subscribes before starting the wrapped service, so a ready event raised during that
            // GlobalInitialization call is still caught.
            decoratedService.OnServiceReady += HandleOnGlobalServiceInitialized;
            decoratedService.GlobalInitialization();
        }
    }

    public virtual void Initialize()
    {
    }

    public virtual void Tick()
    {
    }

    public virtual void Dispose()
    {
    }

    void HandleOnGlobalServiceInitialized(IService service)
    {
        // Unsubscribing first means one subscription relays readiness once.
        decoratedService.OnServiceReady -= HandleOnGlobalServiceInitialized;
        NotifyReadyness();
    }

    void NotifyReadyness()
    {
        // Checked because raising an event with no subscribers would throw.
        if (OnServiceReady != null)
        {
            OnServiceReady(this);
        }
    }

    public virtual bool GetAnyButton()
    {
        return decoratedService.GetAnyButton();
    }

    public string ServiceName
    {
        get { return decoratedService.ServiceName; }
    }

    /// <summary>
    /// Readiness and name come straight from the wrapped service, not from whether this decorator's
    /// own event has fired.
    /// </summary>
    public bool IsServiceReady
    {
        get { return decoratedService.IsServiceReady; }
    }

    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    public virtual bool GetButton(int actionButtonName)
    {
        return decoratedService.GetButton(actionButtonName);
    }

    public virtual bool GetButtonUp(int actionButtonName)
    {
        return decoratedService.GetButtonUp(actionButtonName);
    }

    public virtual bool GetButtonDown(int actionButtonName)
    {
        return decoratedService.GetButtonDown(actionButtonName);
    }

    public virtual float GetButtonTimePressed(int actionButtonName)
    {
        return decoratedService.GetButtonTimePressed(actionButtonName);
    }

    public virtual float GetAxis(int actionAxisName)
    {
        return decoratedService.GetAxis(actionAxisName);
    }

    public virtual int[] GetActionAxis()
    {
        return decoratedService.GetActionAxis();
    }

    public virtual int[] GetActionButtons()
    {
        return decoratedService.GetActionButtons();
    }

    public virtual void SubscribeAxis(Action<InputEventData> callback, int actionId)
    {
        decoratedService.SubscribeAxis(callback, actionId);
    }

    public virtual void SubscribeButtonPressed(Action<InputEventData> callback, int actionId)
    {
        decoratedService.SubscribeButtonPressed(callback, actionId);
    }

    public virtual void SubscribeButtonReleased(Action<InputEventData> callback, int actionId)
    {
        decoratedService.SubscribeButtonReleased(callback, actionId);
    }

    public virtual void UnsubscribeAxis(Action<InputEventData> callback, int actionId)
    {
        decoratedService.UnsubscribeAxis(callback, actionId);
    }

    public virtual void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId)
    {
        decoratedService.UnsubscribeButtonPressed(callback, actionId);
    }

    public virtual void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId)
    {
        decoratedService.UnsubscribeButtonReleased(callback, actionId);
    }
}
