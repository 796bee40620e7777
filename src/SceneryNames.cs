/// <summary>
/// Holds three scenery name string constants, one per scenery.
/// </summary>
public static class SceneryNames
{
    public const string MOUNTAIN_PASS = "MountainPass";
    public const string TEST_LAND = "Testland";
    public const string MINE_LAND = "Mineland";
}
