using UnityEngine;

namespace Valve.VR
{
	public enum EOverlayDirection
	{
		Up = 0,
		Down = 1,
		Left = 2,
		Right = 3,

		/// <summary>
		/// Count is not a direction. It equals the number of directions, for use as a loop bound or
		/// array size.
		/// </summary>
		Count = 4,
	};

	public enum ETextureType
	{
		DirectX = 0,    // Handle has been returned from ID3D11Device::CreateShaderResourceView
		OpenGL = 1,     // Handle has been returned from a call to glGenTextures
		Vulkan = 2,     // Handle points to a VulkanTextureData_t structure that describes the texture
		IOSurface = 3,  // Handle is a macOS cross-process-sharable IOSurfaceRef, valid formats are k_CVPixelFormatType_64RGBAHalf, k_CVPixelFormatType_32BGRA, and k_CVPixelFormatType_32RGBA
		DirectX12 = 4,  // Handle has been returned from ID3D12Device::CreateShaderResourceView, pointer to a D3D12TextureData_t structure
	};
}
