using System.Linq;

/// <summary>
/// Registers the parts that turn a snowplow's blade left and right as network children, so the
/// transform syncs carry the blade's angle.
/// </summary>
public class SnowplowRotativesSync : NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<SnowPlowDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        SnowPlowDescriptor.SnowplowContainer container = GetComponent<SnowPlowDescriptor>().snowplowContainer;
        foreach (SnowPlowDescriptor.AnimComponent part in container.RotateLeftBladeContainer.Concat(container.RotateRightBladeContainer))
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
