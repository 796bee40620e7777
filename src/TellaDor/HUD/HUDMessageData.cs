/*
 * Message payloads for the HUD. BasicMessageData holds text, icon, atlas and a hideAt value, and
 * each constructor fills the leading fields, leaving the rest null or 0. The three subclasses add
 * only forwarding constructors, so they differ from the base just by their type.
 */
namespace TellaDor.HUD
{
	public class BasicMessageData: IHUDMessage
	{
		public BasicMessageData() { }

		public BasicMessageData(string message)
		{
			this.message = message;
		}

		public BasicMessageData(string message, string icon)
		{
			this.message = message;
			this.icon = icon;
		}

		public BasicMessageData(string message, string icon, string atlas)
		{
			this.message = message;
			this.icon = icon;
			this.atlas = atlas;
		}

		/// <summary>
		/// hideAt is set only through this overload or the property; the shorter constructors leave
		/// it at 0.
		/// </summary>
		public BasicMessageData(string message, string icon, string atlas, float hideAt)
		{
			this.message = message;
			this.icon = icon;
			this.atlas = atlas;
			this.hideAt = hideAt;
		}

		public string message {	get; set; }
		public string icon { get; set; }
		public string atlas { get; set; }
		public float hideAt { get; set; }
	}

	/// <summary>
	/// Has no constructor taking a message alone; the shortest non-empty one needs both message and
	/// icon.
	/// </summary>
	public class IndicationMessageData: BasicMessageData
	{
		public IndicationMessageData() { }
		
		public IndicationMessageData(string message, string icon) : base(message, icon) {}

		public IndicationMessageData(string message, string icon, string atlas) : base(message, icon, atlas) {}
		
		public IndicationMessageData(string message, string icon, string atlas, float hideAt) : base(message, icon, atlas, hideAt) {}
	}

	public class ControlsMessageData : BasicMessageData
	{
		public ControlsMessageData() { }

		public ControlsMessageData(string message, string icon) : base(message, icon) {}
		
		public ControlsMessageData(string message, string icon, string atlas) : base(message, icon, atlas) {}
		
		public ControlsMessageData(string message, string icon, string atlas, float hideAt) : base(message, icon,  atlas, hideAt) {}
	}

	/// <summary>
	/// Unlike the indication and controls types, this one also accepts a message alone.
	/// </summary>
	public class InfractionMessageData : BasicMessageData
	{
		public InfractionMessageData() { }

		public InfractionMessageData(string message) : base(message) { }
		
		public InfractionMessageData(string message, string icon) : base(message, icon) {}

		public InfractionMessageData(string message, string icon, string atlas) : base(message, icon, atlas) {}

		public InfractionMessageData(string message, string icon, string atlas, float hideAt) : base(message, icon, atlas, hideAt) {}
	}
}
