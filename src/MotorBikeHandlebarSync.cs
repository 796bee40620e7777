/// <summary>
/// Registers a motorbike's handlebar as a network child, so the transform syncs carry its
/// steering.
/// </summary>
public class MotorBikeHandlebarSync : NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour()
    {
        HandlebarDescriptor descriptor = GetComponent<HandlebarDescriptor>();
        return ObjectUtil.IsNotNull(descriptor) && ObjectUtil.IsNotNull(descriptor.handlebar);
    }

    protected override void AddBehaviourToGameObject()
    {
        NetGameObjectUtils.AddNetChild(gameObject, GetComponent<HandlebarDescriptor>().handlebar.gameObject, true);
    }

    protected override void DefaultConfiguration()
    {
        // Destroys itself once configured: the transform syncs do the sending.
        DestroyImmediate(this, true);
    }
}
