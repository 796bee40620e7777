/*
 * Registers the moving parts of a wheel loader as networked children of this object so their
 * transforms are synced, and removes the component when asked for its default configuration. It
 * overrides the hooks of NetAuthorityBehaviour: the add check passes only when a
 * WheelLoaderDescriptor sits on the same object.
 */
using UnityEngine;
using UnityEngine.Networking;

class WheelLoaderTransformsSync : NetAuthorityBehaviour {
	
	protected override bool ShouldAddBehaviour () {
		return ObjectUtil.IsNotNull (GetComponent<WheelLoaderDescriptor>());
	}
	
	protected override void AddBehaviourToGameObject () {

		WheelLoaderDescriptor descriptor = GetComponent<WheelLoaderDescriptor>();
		
		// Thirteen parts are added in all: axis, piston and link of both cylinders, four bellcrank
		// pieces, then the steering, boom and bucket axes, each with true as the third argument.
		NetGameObjectUtils.AddNetChild(this.gameObject, descriptor.boomCylinder.axis.gameObject, true);
		NetGameObjectUtils.AddNetChild(this.gameObject, descriptor.boomCylinder.piston.gameObject, true);
		NetGameObjectUtils.AddNetChild(this.gameObject, descriptor.boomCylinder.link.gameObject, true);
		
		NetGameObjectUtils.AddNetChild(this.gameObject, descriptor.bucketCylinder.axis.gameObject, true);
		NetGameObjectUtils.AddNetChild(this.gameObject, descriptor.bucketCylinder.piston.gameObject, true);
		NetGameObjectUtils.AddNetChild(this.gameObject, descriptor.bucketCylinder.link.gameObject, true);
		
		NetGameObjectUtils.AddNetChild(this.gameObject, descriptor.bellcrank.axis.gameObject, true);
		NetGameObjectUtils.AddNetChild(this.gameObject, descriptor.bellcrank.front.gameObject, true);
		NetGameObjectUtils.AddNetChild(this.gameObject, descriptor.bellcrank.bucketAxis.gameObject, true);
		NetGameObjectUtils.AddNetChild(this.gameObject, descriptor.bellcrank.bucketLink.gameObject, true);
		
		NetGameObjectUtils.AddNetChild(this.gameObject, descriptor.steeringAxis.gameObject, true);
		NetGameObjectUtils.AddNetChild(this.gameObject, descriptor.boomAxis.gameObject, true);
		NetGameObjectUtils.AddNetChild(this.gameObject, descriptor.bucketAxis.gameObject, true);
	}
	
	protected override void DefaultConfiguration () {
		// Passing true allows destroying assets, and the component is removed at once rather than
		// at the end of the frame.
		DestroyImmediate (this, true);
	}
	
	private void UNetVersion()
	{
	}

	/// <summary>
	/// Nothing of its own is written; since i stays false, the result is whatever the base class
	/// returns.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		var i = default(bool);
		var retval = base.OnSerialize(writer, forceAll);
		return i || retval;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		base.OnDeserialize(reader, initialState);
	}
}
