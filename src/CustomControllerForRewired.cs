/*
 * Base for controllers that feed a Rewired custom controller. Initialize finds the controller
 * tagged with GetControllerName on the player named by the injected id, then hooks
 * GetInputsFromHardware to Rewired's input source update.
 */
using System;
using Rewired;
using Zenject;

public abstract class CustomControllerForRewired : IInitializable, IDisposable
{
    [Inject(Id = "InputPlayerName")]
    string inputPlayerName;
    protected CustomController rewiredController;

    public virtual void Initialize()
    {
        rewiredController = GetController();
        ReInput.InputSourceUpdateEvent += OnInputSourceUpdate;
    }

    public virtual void Dispose()
    {
        ReInput.InputSourceUpdateEvent -= OnInputSourceUpdate;
    }

    CustomController GetController()
    {

        Player player = ReInput.players.GetPlayer(GetPlayerName());
        // The tag must match the subclass's GetControllerName exactly, since that string is the
        // lookup key.
        return player.controllers.GetControllerWithTag<CustomController>(GetControllerName());
    }

    void OnInputSourceUpdate()
    {
        GetInputsFromHardware();
    }

    public string GetPlayerName()
    {
        return inputPlayerName;
    }

    public abstract string GetControllerName();

    public abstract void GetInputsFromHardware();
}
