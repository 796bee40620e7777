using UnityEngine;

/// <summary>
/// Marks an articulated vehicle's bellows; its moving sections hang from the model's child named
/// "root".
/// </summary>
[DisallowMultipleComponent]
public class BellowsDescriptor : BaseVehicleDescriptor
{
}
