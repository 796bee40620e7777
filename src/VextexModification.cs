/// <summary>
/// Pair of floats recording a previous value and an actual value.
/// </summary>
public struct VextexModification
{
    public float prevValue;
    public float actualValue;
}
