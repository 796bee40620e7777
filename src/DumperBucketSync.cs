/*
 * For objects with a DumperDescriptor, registers the dump axis and the telescopic cylinder's axis,
 * link and every piston as network children of this object. DefaultConfiguration then removes the
 * component itself.
 */
using UnityEngine;
using UnityEngine.Networking;

internal class DumperBucketSync : NetAuthorityBehaviour {

	protected override bool ShouldAddBehaviour() {
		return ObjectUtil.IsNotNull(GetComponent<DumperDescriptor>());
	}

	protected override void AddBehaviourToGameObject() {
		var dumper = GetComponent<DumperDescriptor>();
		var telescopicCylinder = dumper.telescopicCylinder;
		NetGameObjectUtils.AddNetChild(gameObject, dumper.dumpAxis.gameObject, true);
		NetGameObjectUtils.AddNetChild(gameObject, telescopicCylinder.axis.gameObject, true);
		NetGameObjectUtils.AddNetChild(gameObject, telescopicCylinder.link.gameObject, true);
		// Each entry of pistons adds one child, so a cylinder with three pistons gives six
		// children in total.
		foreach (var piston in telescopicCylinder.pistons) {
			NetGameObjectUtils.AddNetChild(gameObject, piston.t.gameObject, true);
		}
	}

	protected override void DefaultConfiguration() {
		// The component removes itself right away, with asset destruction allowed, so only the
		// registered children remain from its work.
		DestroyImmediate(this, true); 
	}
}
