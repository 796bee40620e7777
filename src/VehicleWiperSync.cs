/// <summary>
/// Registers the wipers of a vehicle model as network children, so the transform syncs carry
/// their sweep.
/// </summary>
public class VehicleWiperSync : NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<WiperDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        foreach (WiperDescriptor.Wiper wiper in GetComponent<WiperDescriptor>().wipers)
        {
            NetGameObjectUtils.AddNetChild(gameObject, wiper.wiper, true);
        }
    }

    protected override void DefaultConfiguration()
    {
        // Destroys itself once configured: the transform syncs do the sending.
        DestroyImmediate(this, true);
    }
}
