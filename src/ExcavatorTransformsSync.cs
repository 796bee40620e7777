/*
 * For objects with an ExcavatorDescriptor, AddBehaviourToGameObject registers each moving part's
 * GameObject as a network child of this object through NetGameObjectUtils.AddNetChild, passing
 * true every time. DefaultConfiguration then destroys the component immediately with asset
 * destruction allowed.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Registers each moving excavator part as a network child: the boom, stick and bucket cylinders, the
/// bellcrank, and the swing, boom, stick and bucket axes.
/// </summary>
public class ExcavatorTransformsSync : NetAuthorityBehaviour {
	
	protected override bool ShouldAddBehaviour() {
		return ObjectUtil.IsNotNull(GetComponent<ExcavatorDescriptor>());
	}

	protected override void AddBehaviourToGameObject() {
		var excavator = GetComponent<ExcavatorDescriptor>();
		// Each hydraulic cylinder adds three children: axis, piston and link. The three cylinders
		// give 9, the bellcrank adds 4 and the joint axes add 4, so 17 children in all.
		NetGameObjectUtils.AddNetChild(gameObject, excavator.boomCylinder.axis.gameObject, true);
		NetGameObjectUtils.AddNetChild(gameObject, excavator.boomCylinder.piston.gameObject, true);
		NetGameObjectUtils.AddNetChild(gameObject, excavator.boomCylinder.link.gameObject, true);

		NetGameObjectUtils.AddNetChild(gameObject, excavator.stickCylinder.axis.gameObject, true);
		NetGameObjectUtils.AddNetChild(gameObject, excavator.stickCylinder.piston.gameObject, true);
		NetGameObjectUtils.AddNetChild(gameObject, excavator.stickCylinder.link.gameObject, true);

		NetGameObjectUtils.AddNetChild(gameObject, excavator.bucketCylinder.axis.gameObject, true);
		NetGameObjectUtils.AddNetChild(gameObject, excavator.bucketCylinder.piston.gameObject, true);
		NetGameObjectUtils.AddNetChild(gameObject, excavator.bucketCylinder.link.gameObject, true);

		NetGameObjectUtils.AddNetChild(gameObject, excavator.bellcrank.axis.gameObject, true);
		NetGameObjectUtils.AddNetChild(gameObject, excavator.bellcrank.front.gameObject, true);
		NetGameObjectUtils.AddNetChild(gameObject, excavator.bellcrank.bucketAxis.gameObject, true);
		NetGameObjectUtils.AddNetChild(gameObject, excavator.bellcrank.bucketLink.gameObject, true);
		
		NetGameObjectUtils.AddNetChild(gameObject, excavator.swingAxis.gameObject, true);
		NetGameObjectUtils.AddNetChild(gameObject, excavator.boomAxis.gameObject, true);
		NetGameObjectUtils.AddNetChild(gameObject, excavator.stickAxis.gameObject, true);
		NetGameObjectUtils.AddNetChild(gameObject, excavator.bucketAxis.gameObject, true);
	}

	protected override void DefaultConfiguration() {
		// Removal happens during configuration, so the component does not stay on the excavator
		// after the children are registered.
		DestroyImmediate(this, true); 
	}
}
