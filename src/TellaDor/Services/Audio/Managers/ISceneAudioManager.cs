namespace TellaDor.Services.Audio.Managers
{
    /// <summary>
    /// Audio manager for a scene; it is not a MonoBehaviour, so it subscribes in Init and
    /// unsubscribes in Finish.
    /// </summary>
    public interface ISceneAudioManager
    {
        /// <summary>
        /// Used to subscribe the NonMonobehaviour class to the triggers
        /// </summary>
        void Init();

        /// <summary>
        /// Unsubscribe from all the triggers
        /// </summary>
        void Finish();
    }
}
