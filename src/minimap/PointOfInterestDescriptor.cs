/*
 * Holds a serialized bl_MMItemInfo and exposes it read-only through ItemInfo.
 */
using minimap;
using UnityEngine;


namespace minimap {
	public class PointOfInterestDescriptor : MonoBehaviour {
		[SerializeField] private bl_MMItemInfo _itemInfo;
		
		public bl_MMItemInfo ItemInfo => _itemInfo;
	}
}
