namespace TellaDor.Services
{
    /// <summary>
    /// Scene service that puts the scene's stateful objects back in their first state whenever the
    /// user vehicle is spawned again.
    /// </summary>
    public interface IStatefulGOsService : ISceneService
    {
    }
}
