namespace SimulatorRelease_Asset.Assets.Scripts.ClassScripts
{
    /// <summary>
    /// The sand container of a mining vehicle (its box or bucket): the load the panel sets by ratio
    /// and the digger fills or empties.
    /// </summary>
    public class SandContainer : CCargoContainer
    {
    }
}
