/// <summary>
/// Container states DIGG, THROW and HOLD, numbered zero to two.
/// </summary>
public enum TContainerState {
	DIGG,
	THROW,
	HOLD
}
