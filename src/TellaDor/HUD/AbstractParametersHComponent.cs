namespace TellaDor.HUD
{
    /// <summary>
    /// Component holding the parameters of an exercise being set up; the accept button asks it to
    /// save them before the exercise goes on.
    /// </summary>
    public abstract class AbstractParametersHComponent : AbstractHComponent
    {
        public abstract void SaveParameters();
    }
}
