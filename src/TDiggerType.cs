/// <summary>
/// Digger kinds; NONE is last at two, so the default is DIGGER.
/// </summary>
public enum TDiggerType
{
	DIGGER,
	PUSHER,
    NONE
}
