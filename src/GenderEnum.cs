/// <summary>
/// Two-value enum, MALE and FEMALE, with implicit values 0 and 1.
/// </summary>
public enum GenderEnum
{
    MALE,
    FEMALE
}
