namespace SimulatorRelease_Asset.Assets.Scripts.ClassScripts
{
    /// <summary>
    /// The sand container of a machine (a dumper's body or a loader's bucket): the cargo container
    /// the instructor's load buttons fill, found on the vehicle by this type.
    /// </summary>
    public class SandContainer : CCargoContainer
    {
    }
}
