/*
 * Ways a class list can be grouped: none, by namespace, flat namespace or add component menu.
 */
using UnityEngine;

namespace TypeReferences
{
	public enum ClassGrouping
	{
		None,
		ByNamespace,
		ByNamespaceFlat,
		ByAddComponentMenu,
	}
}
