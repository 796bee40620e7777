/// <summary>
/// Declares three difficulty levels, Easy, Medium and Hard, with implicit values 0, 1 and 2.
/// </summary>
public enum Difficulty
{
    Easy,
    Medium,
    Hard
}
