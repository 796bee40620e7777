using Zenject;

/// <summary>
/// Passes each call on to the injected controller, so a subclass overrides only what it changes.
/// </summary>
public abstract class CustomControllerDecorator : CustomControllerForRewired
{
    [Inject]
    public CustomControllerForRewired controllerToDecorate;

    /// <summary>
    /// The wrapped controller subscribes first, so on each update the decorator's reading comes
    /// last and its changes stand.
    /// </summary>
    public override void Initialize()
    {
        controllerToDecorate.Initialize();
        base.Initialize();
    }

    public override void Dispose()
    {
        controllerToDecorate.Dispose();
        base.Dispose();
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
