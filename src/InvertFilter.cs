using System;

/// <summary>
/// Negates button for the listed ids and swaps their down and up: when a signal is inverted, down
/// and up swap meaning.
/// </summary>
public class InvertFilter : InputServiceDecorator
{
    private int[] invertedSignals = {RewiredActions.Special_Systems_ABS, RewiredActions.Special_Systems_ASR, RewiredActions.Special_Systems_ESP};
	
    public override bool GetButton(int actionId)
    {
        return InvertAction(actionId, base.GetButton);
    }

    public override bool GetButtonUp(int actionId)
    {
        return IsInverted(actionId) ? base.GetButtonDown(actionId) : base.GetButtonUp(actionId);
    }

    public override bool GetButtonDown(int actionId)
    {
        return IsInverted(actionId) ? base.GetButtonUp(actionId) : base.GetButtonDown(actionId);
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

    private bool IsInverted(int actionId)
    {
        return Array.IndexOf(invertedSignals, actionId) >= 0;
    }
}
