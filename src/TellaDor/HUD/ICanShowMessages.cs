namespace TellaDor.HUD
{
    /// <summary>
    /// Contrato Collaborator para cualquier componente que pueda mostrar Mensajes
    /// </summary>
    public interface ICanShowMessages
    {
        /// <summary>
        /// Kept for older callers only; new code passes an IHUDMessage.
        /// </summary>
        [System.Obsolete("Usar ShowMessage(IHUDMessage)")]
        void ShowMessage();

        [System.Obsolete("Usar ShowMessage(IHUDMessage)")]
        void ShowMessage(string message);

        /// <summary>
        /// Preferred overload, carrying the text, icon and auto-hide time together.
        /// </summary>
        void ShowMessage(IHUDMessage message);

        /// <summary>
        /// Removes the message shown by any of the overloads.
        /// </summary>
        void HideMessage();
    }
}
