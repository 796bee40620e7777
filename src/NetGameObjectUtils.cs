/*
 * Extension methods that make a GameObject networked under Unity's UNet layer, undo that, and
 * attach or detach child transforms for syncing. ToNetGameObject adds a fixed list of sync
 * behaviours through NetAuthorityBehaviour and then registers the object as a prefab on the
 * network manager loaded from Resources. ToNotNetGameObject strips the network components and
 * unregisters it. Child syncing has two modes, UNet NetworkTransformChild components and the
 * project's TransformSync list, picked by which component the parent already carries. Removal
 * tries both modes regardless.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public static class NetGameObjectUtils
{
	/// <summary>
	/// When FindRootParent returns null, the answer rests on value's own NetworkIdentity. Otherwise
	/// it is true only if a NetworkTransformChild on the returned root targets value's transform,
	/// so a child with its own NetworkIdentity but no such entry gives false.
	/// </summary>
	public static bool IsNetGameObject(this GameObject value)
	{
		GameObject gameObject = GameObjectUtils.FindRootParent(value);
		if (ObjectUtil.IsNull(gameObject))
		{
			return ObjectUtil.IsNotNull(value.GetComponent<NetworkIdentity>());
		}

		return gameObject
			.GetComponents<NetworkTransformChild>()
			.Any(child => child.target.Equals(value.transform));
	}

	public static bool IsRuntimeNetObject(this GameObject value)
	{
		return ObjectUtil.IsNotNull(value.GetComponent<NetworkIdentity>());
	}

	public static void RegisterOnClientScene(this GameObject value)
	{
		// Registration happens only when IsNetGameObject holds; afterwards every registered prefab
		// entry is logged, not just this one.
		if (IsNetGameObject(value))
		{
			ClientScene.RegisterPrefab(value);

			foreach (var prefab in ClientScene.prefabs.Keys)
			{
				Debug.Log("OnClientScene: " + prefab + " ; " + ClientScene.prefabs[prefab]);
			}
		}
	}

	public static void ToNetGameObject(this GameObject value)
	{
		NetAuthorityBehaviour.AddBehaviour<GameObjectBasicSync>(value);
		NetAuthorityBehaviour.AddBehaviour<GameObjectTransformSync>(value);
		NetAuthorityBehaviour.AddBehaviour<RigidBodySync>(value);
		NetAuthorityBehaviour.AddBehaviour<TransformSync>(value);
		NetAuthorityBehaviour.AddBehaviour<AttachToVehicleGraphicSync>(value);
		NetAuthorityBehaviour.AddBehaviour<GraphicLayerNetBehaviour>(value);
		NetAuthorityBehaviour.AddBehaviour<VehicleLightsSync>(value);
		NetAuthorityBehaviour.AddBehaviour<VehicleWheelSync>(value);
		NetAuthorityBehaviour.AddBehaviour<VehicleBellowSync>(value);
		NetAuthorityBehaviour.AddBehaviour<VehicleWiperSync>(value);
		NetAuthorityBehaviour.AddBehaviour<VehicleDoorSync>(value);
		NetAuthorityBehaviour.AddBehaviour<VehicleGlassSync>(value);
		NetAuthorityBehaviour.AddBehaviour<VehicleSkinSync>(value);
		NetAuthorityBehaviour.AddBehaviour<VehicleOptionalSync>(value);
		NetAuthorityBehaviour.AddBehaviour<MotorBikeWheelSync>(value);
		NetAuthorityBehaviour.AddBehaviour<MotorBikeSuspensionSync>(value);
		NetAuthorityBehaviour.AddBehaviour<MotorBikeHandlebarSync>(value);
		NetAuthorityBehaviour.AddBehaviour<SnowplowBladesSync>(value);
		NetAuthorityBehaviour.AddBehaviour<SnowplowRotativesSync>(value);
		NetAuthorityBehaviour.AddBehaviour<VehicleRotaryLightsSync>(value);
		NetAuthorityBehaviour.AddBehaviour<TrafficVehicleWheelSync>(value);
		NetAuthorityBehaviour.AddBehaviour<TrafficVehicleLightSync>(value);
		NetAuthorityBehaviour.AddBehaviour<TrafficColorSync>(value);
		NetAuthorityBehaviour.AddBehaviour<CrossingEntitySync>(value);
		NetAuthorityBehaviour.AddBehaviour<ParticlesSync>(value);
		NetAuthorityBehaviour.AddBehaviour<SandCargoAnimationSync>(value);
		NetAuthorityBehaviour.AddBehaviour<PedestrianAnimationSync>(value);
		NetAuthorityBehaviour.AddBehaviour<CyclistAnimationSync>(value);
		NetAuthorityBehaviour.AddBehaviour<WheelLoaderTransformsSync>(value);
		NetAuthorityBehaviour.AddBehaviour<ExcavatorTransformsSync>(value);
		NetAuthorityBehaviour.AddBehaviour<DumperBucketSync>(value);
		NetAuthorityBehaviour.AddBehaviour<MachineryTrackAnimationSync>(value);

		// The behaviours are added before registration, so the prefab is registered with its full
		// set of sync components.
		var networkManager = Resources.Load<TellaDor.Services.SimNetworkManager>("NetworkManager");
		NetworkManagerUtils.RegisterPrefab(networkManager, value);
	}

	public static void ToNotNetGameObject(this GameObject value)
	{
		// NetworkBehaviour components go first because UNet marks them as requiring
		// NetworkIdentity, which Unity will not destroy while dependents remain. The true flag
		// lets DestroyImmediate also work on prefab assets.
		foreach (var behaviour in value.GetComponents<NetworkBehaviour>())
		{
			Object.DestroyImmediate(behaviour, true);
		}

		// Union merges both component lists and drops any component that appears twice, so none is
		// destroyed twice.
		foreach (var behaviour in value.GetComponents<NetworkTransform>().ToList<Component>().Union(value.GetComponents<NetworkIdentity>()))
		{
			Object.DestroyImmediate(behaviour, true);
		}

		var networkManager = Resources.Load<TellaDor.Services.SimNetworkManager>("NetworkManager");
		NetworkManagerUtils.UnRegisterPrefab(networkManager, value);
	}

	public static void AddNetChild(this GameObject value, GameObject child, bool interpolateRotation)
	{
		// The two checks are independent. A parent with both components gets the child in both
		// modes, and one with neither gets nothing.
		if (ObjectUtil.IsNotNull(value.GetComponent<NetworkTransform>()))
		{
			AddNetChildUnityMode(value, child);
		}

		if (ObjectUtil.IsNotNull(value.GetComponent<TransformSync>()))
		{
			AddNetChildJALTALORMode(value, child, interpolateRotation);
		}
	}

	public static void RemoveNetChild(this GameObject value, GameObject child)
	{
		RemoveNetChildUnityMode(value, child);
		RemoveNetChildJALTALORMode(value, child);
	}

	private static void AddNetChildUnityMode(this GameObject value, GameObject child)
	{
		NetworkTransformChild networkChild = value.AddComponent<NetworkTransformChild>();
		networkChild.target = child.transform;
		// 0.03 seconds between sends is roughly 33 updates per second for this child.
		networkChild.sendInterval = 0.03f;
	}

	private static void AddNetChildJALTALORMode(this GameObject value, GameObject child, bool interpolateRotation)
	{
		TransformSync transformSync = value.GetComponent<TransformSync>();
		// AddNetChild only reaches here when TransformSync exists, but a direct call still gets
		// one added before the child is appended.
		if (ObjectUtil.IsNull(transformSync))
		{
			transformSync = NetAuthorityBehaviour.AddBehaviour<TransformSync>(value);
		}
		transformSync.AddTransform(child.transform, interpolateRotation);
	}

	private static void RemoveNetChildUnityMode(this GameObject value, GameObject child)
	{
		// Only the first NetworkTransformChild targeting child is removed; if the same child was
		// added twice, the other entry remains.
		NetworkTransformChild networkChild = value.GetComponents<NetworkTransformChild>().FirstOrDefault(t => t.target.gameObject == child);
		if (ObjectUtil.IsNotNull(networkChild))
		{
			Object.DestroyImmediate(networkChild, true);
		}
	}

	private static void RemoveNetChildJALTALORMode(this GameObject value, GameObject child)
	{
		TransformSync transformSync = value.GetComponent<TransformSync>();
		// A parent without TransformSync is left untouched, so calling removal in both modes is
		// harmless.
		if (ObjectUtil.IsNotNull(transformSync))
		{
			transformSync.RemoveTransform(child.transform);
		}
	}
}
