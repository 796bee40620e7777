/// <summary>
/// Registers the parts that lift a snowplow's blade as network children, so the transform syncs
/// carry the blade's height; the parts that turn it are SnowplowRotativesSync's.
/// </summary>
public class SnowplowBladesSync : NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<SnowPlowDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        foreach (SnowPlowDescriptor.AnimComponent part in GetComponent<SnowPlowDescriptor>().snowplowContainer.LiftBladeContainer)
        {
            NetGameObjectUtils.AddNetChild(gameObject, part.Component, true);
        }
    }

    protected override void DefaultConfiguration()
    {
        // Destroys itself once configured: the transform syncs do the sending.
        DestroyImmediate(this, true);
    }
}
