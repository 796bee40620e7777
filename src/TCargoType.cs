/// <summary>
/// Cargo kinds; None comes last, so its value is two, not zero.
/// </summary>
public enum TCargoType
{
	Rocks, 
	Sand,
	None
}
