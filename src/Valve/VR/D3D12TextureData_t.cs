/*
 * Native D3D12 resource and command queue pointers with a node mask.
 */
using System;
using UnityEngine;

namespace Valve.VR
{
	public struct D3D12TextureData_t
	{
		public IntPtr m_pResource;
		public IntPtr m_pCommandQueue;
		public uint m_nNodeMask;
	}
}
