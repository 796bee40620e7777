/// <summary>
/// Holds four fixed rumble kinds, each carrying the integer effect number that PlatformService
/// passes to the 3-DOF rumble call.
/// </summary>
public class RumbleType {
    private readonly int DOFValue;

    public static RumbleType StallEffect = new RumbleType(0);
    public static RumbleType IgnitionEffect = new RumbleType(1);
    public static RumbleType SmoothTerrain = new RumbleType(2);
    public static RumbleType RoughTerrain = new RumbleType(3);


    private RumbleType(int dofValue) {
        this.DOFValue = dofValue;
    }

    public int Value {
        get { return DOFValue; }
    }


}
