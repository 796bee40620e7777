/*
 * Replay helpers. DestroyComponents strips components from a list but keeps Transforms and replay
 * types, and returns those whose destruction threw. HasMoved detects motion either against
 * recorded data with a 0.00001 tolerance or by consuming Transform.hasChanged.
 */
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.Replay;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using UnityEngine.UI;

public static class ReplayUtils 
{
	public static List<Component> DestroyComponents (List<Component> componentsToDestroy) 
	{
		List<Component> failedComponents = new List<Component>();

		foreach (Component component in componentsToDestroy)
		{
			// A Transform can't be destroyed apart from its GameObject, so it is skipped along
			// with replay components.
			if (component is Transform || component.IsReplayComponent()) 
			{
				continue;
			}

			try 
			{
				Object.DestroyImmediate(component, false);   
			} 
			catch 
			{
				failedComponents.Add(component);
			}
		}
		return failedComponents;
	}

	public static bool IsReplayComponent(this Component component) 
	{
		return component is ReplayIdentity 
			|| component is IReplayRecorder 
			|| component is IReplayPlayer 
			|| component is Pivot;
	}
	
	public static bool HasMoved(this Transform currentPosition, ReplayTransformData prevPosition) 
	{
		return Vector3.Distance(currentPosition.position, prevPosition.Position) > 0.00001f ||
		       Vector3.Distance(currentPosition.eulerAngles, prevPosition.Rotation) > 0.00001f;
	}
	
    public static bool HasMoved(this Transform transform)
    {
        bool result = transform.hasChanged;
        // Resetting the flag means the next call reports only later changes. AnyHasMoved stops at
        // the first moved transform, so transforms after it keep their flag.
        transform.hasChanged = false;
        return result;
    }

	public static bool AnyHasMoved(this List<Transform> transform)
	{
		foreach( Transform t in transform)
		{
			if(t.HasMoved())
				return true;
		}
		return false;
	}
}
