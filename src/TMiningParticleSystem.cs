/// <summary>
/// Three mining particle system roles, numbered zero to two.
/// </summary>
public enum TMiningParticleSystem
{
    THROWER,
    DIGGER,
    MOVEMENT
}
