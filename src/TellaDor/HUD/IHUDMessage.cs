namespace TellaDor.HUD
{
    /// <summary>
    /// Data for one HUD message.
    /// </summary>
    public interface IHUDMessage
    {
        string message { get; set; }
        string atlas { get; set; }
        string icon { get; set; }
        /// <summary>
        /// A value of zero keeps the message up until HideMessage is called.
        /// </summary>
        float hideAt { get; set; } //si es != 0 se autocierra el mensaje a los X segundos.   
    }
}
