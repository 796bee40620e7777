public enum TDiggerState
{
	/// <summary>
	/// NONE is last at 3, so the default value is DIGGING.
	/// </summary>
	DIGGING,
    PUSHING,
	DUMPING,
	NONE		//Is not doing any cycle. 
}
