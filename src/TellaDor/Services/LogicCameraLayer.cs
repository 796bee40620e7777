/*
 * Inspector-editable description of one camera layer: culling, clip planes, clear flags,
 * post-processing and nested composite layers, which LogicCamera copies onto cloned cameras.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
namespace TellaDor.Services
{
	public class LogicCameraLayer : ScriptableObject
	{
		public string Id;
		public LOGIC_CAMERA_LAYER_TYPE LayerType;
		public CameraClearFlags ClearFlags;
		public LayerMask LayersToRender;

		[Range(0f, 200f)]
		public float Near = 20f;

		[Range(0f, 10000f)]
		public float Far = 1000f;

		public bool FlareLayer;

		public PostProcessingProfile PostProcessingProfile;

		public RenderingPath RenderingPath;

		[Space]
		public bool IsCompositeLayer;

		/// <summary>
		/// Each one gets its own layer parent after this one, with the same camera count.
		/// </summary>
		public LogicCameraLayer[] CompositeLayers;
		public float NightFactor = 0.8f;
		public LogicCameraLayerCullDistances CullDistances;
	}
}
[System.Serializable]
public class LogicCameraLayerCullDistances
{
	public float[] cullDistances;
}
