namespace TellaDor.HUD
{
    /// <summary>
    /// Lets screens and popups react when they move behind or in front of another in the stack.
    /// </summary>
    public interface IStackable
    {
        /// <summary>
        /// Called when another window is placed in front of this one.
        /// </summary>
        void GoBack(); //como se comporta cuando el orden estático frontera esta por detrás que él[win]

        void GoFront(); //como se comporta cuando el orden estático frontera esta por delante que él[win]
    }
}
