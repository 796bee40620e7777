/// <summary>
/// Vision modes; FULL is zero, and the two restricted views follow.
/// </summary>
public enum TVisionMode { 
	FULL,
	ONLY_REARVIEWS,
	ONLY_PLAYERVIEWS
}
