/*
 * Basic message that also carries a completion time, given at construction.
 */
namespace TellaDor.HUD
{
	public class ActionTimerMessage : BasicMessageData
	{
        public float completionTime;

		public ActionTimerMessage (float completionTime)
		{
			this.completionTime = completionTime;
		}
	}
}
