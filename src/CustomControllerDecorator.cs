using Zenject;

/// <summary>
/// Passes each call on to the injected controller, so a subclass overrides only what it changes.
/// </summary>
public abstract class CustomControllerDecorator : CustomControllerForRewired
{
    [Inject]
    public CustomControllerForRewired controllerToDecorate;

    /// <summary>
    /// Base.Initialize is not called here, so the decorator itself never subscribes to the update
    /// event. Only the wrapped controller is driven by Rewired.
    /// </summary>
    public override void Initialize()
    {
        controllerToDecorate.Initialize();
    }

    public override void Dispose()
    {
        controllerToDecorate.Dispose();
    }

    public override string GetControllerName()
    {
        return controllerToDecorate.GetControllerName();
    }

    public override void GetInputsFromHardware()
    {
        controllerToDecorate.GetInputsFromHardware();
    }
}
