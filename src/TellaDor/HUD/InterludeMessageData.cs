/*
 * HUD message whose constructor sets only the text; atlas and icon stay null and hideAt stays 0
 * until assigned.
 */
namespace TellaDor.HUD
{
    public class InterludeMessageData : IHUDMessage
    {
        public InterludeMessageData(string message)
        {
            this.message = message;
        }

        public string message { get; set; }
        public string atlas { get; set; }
        public string icon { get; set; }
        public float hideAt { get; set; }
    }
}
