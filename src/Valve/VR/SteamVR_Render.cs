using UnityEngine;
using Valve.VR;

namespace Valve.VR
{
	public enum EDeviceActivityLevel
	{
		/// <summary>
		/// Unknown is -1, so 0 (Idle) is a real activity level, not "unset".
		/// </summary>
		k_EDeviceActivityLevel_Unknown			= -1,
		k_EDeviceActivityLevel_Idle				= 0,
		k_EDeviceActivityLevel_UserInteraction	= 1,
		k_EDeviceActivityLevel_UserInteraction_Timeout = 2,
		k_EDeviceActivityLevel_Standby			= 3,
	}

	public enum EHiddenAreaMeshType
	{
		k_eHiddenAreaMesh_Standard = 0, // Render model is a typical "triangles" geometry type.  Not applicable for some calls.
		k_eHiddenAreaMesh_Inverse = 1,  // Render model is the same area as the standard mesh except outer and inner loop have been reversed.  Not supported by all calls.
		k_eHiddenAreaMesh_LineLoop = 2, // Render model is a "line loop" geometry type.  Vertex data is just a clockwise wound list of 2d vertices.  Not applicable for some calls.
		/// <summary>
		/// Max is one past the last mesh type, not a type itself.
		/// </summary>
		k_eHiddenAreaMesh_Max = 3,
	}
}
