namespace TellaDor.Services
{
	/// <summary>
	/// Asks for the vehicle's wheel audio piece.
	/// </summary>
	public class WheelAudioDescriptor : AudioDescriptor
	{
	}
}
