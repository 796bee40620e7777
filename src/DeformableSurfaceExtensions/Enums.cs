/*
 * Surface map kinds, plus quality levels valued 14 (High) to 16 (Low).
 */
namespace DeformableSurfaceExtensions
{
	public enum SurfaceMapType
	{
		Height, Offset
	}

	public enum MapQuality
	{
		High = 14, Medium = 15, Low = 16
	}
}
