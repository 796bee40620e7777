/// <summary>
/// Declares three background states, Active, Passive and Blank, with implicit values 0 to 2.
/// </summary>
public enum BackgroundStates
{
    Active,
    Passive,
    Blank
}
