using UnityEngine;



/// Execution type of a dynamic sequence
/// Sample accurate timing will use a thread to get sample accurate position before executing the commands.  
/// Normal transition will use the queue of commands to execute dynamic sequence and have no thread.
public enum DynamicSequenceType : int
{
	/// <summary>
	/// Zero, so an unset value selects the threaded sample-accurate mode.
	/// </summary>
	DynamicSequenceType_SampleAccurate = 0,
	DynamicSequenceType_NormalTransition = 1,
}
