using UnityEngine;



/// Memory pool attributes. Mask them.
/// \akinclude
public enum AkMemPoolAttributes : int
{
	AkNoAlloc = 0x00000000,	///< Specify that no allocation must be done in the block creation.
	AkMalloc = 0x00000001,	///< Specify that the block must be allocated using AkAlloc.
	AkVirtualAlloc = 0x00000002,	///< Specify that the block must be allocated using VirtualAlloc.
	/// <summary>
	/// Selects the allocation type from the low two bits. For example, 0x9 &amp; 3 gives Malloc.
	/// </summary>
	AkAllocMask = 0x00000003,	///< Mask for the allocation type.
	AkFixedSizeBlocksMode = 0x00000008,	///< Specify that the pool manages fixed-size blocks.
	/// <summary>
	/// Same bit, 8, as FixedSizeBlocksMode.
	/// </summary>
	AkBlockMgmtMask = 0x00000008,	///< Mask for the blocks management.
}
