/// <summary>
/// Carries a parameter id, its validity flag and an integer error mask.
/// </summary>
public struct ValidatedParameterInfo
{
    public string id;
    public bool isValid;
    public int errorMask;
}
