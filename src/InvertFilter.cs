using System;

/// <summary>
/// Negates button, up and down for the listed ids. When a signal is inverted, down and up swap
/// meaning.
/// </summary>
public class InvertFilter : InputServiceDecorator
{
    private int[] invertedSignals = {69, 70, 240};
	
    public override bool GetButton(int actionId)
    {
        return InvertAction(actionId, base.GetButton);
    }

    public override bool GetButtonUp(int actionId)
    {
        return InvertAction(actionId, base.GetButtonUp);
    }

    public override bool GetButtonDown(int actionId)
    {
        return InvertAction(actionId, base.GetButtonDown);
    }
    
    /// <summary>
    /// Linear scan over a three-element array, which keeps the per-call cost small.
    /// </summary>
    private bool InvertAction(int actionId, Func<int, bool> inputAction)
    {
        for (var i = 0; i < invertedSignals.Length; i++)
        {
            if (invertedSignals[i] == actionId)
            {
                return !inputAction(actionId);
            }
        }

        return inputAction(actionId);
    }
}
