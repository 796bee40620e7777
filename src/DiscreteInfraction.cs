/*
 * Fires one infraction event for each SetInfraction(true) made after Init; a call with false, or
 * any call before Init, is ignored.
 */
using TellaDor.Services;
using System.Collections;

public class DiscreteInfraction : InfractionFSM
{
    private bool isInfringing;
    public override void SetInfraction(bool isInfraction)
    {
        if (_initialized && isInfraction)
        {
            isInfringing = true;
            FireInfractionEvent();

            StartCoroutine(SetInfractionToFalse());
        }
    }

    override public bool IsInfringing()
    {
        return isInfringing;
    }

    public override void Init()
    {
        this._initialized = true;
    }

    IEnumerator SetInfractionToFalse()
    {
        // Waiting one frame keeps IsInfringing true until the next frame.
        yield return null;
        isInfringing = false;
    }
}
