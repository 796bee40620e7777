namespace TellaDor.Services
{
	/// <summary>
	/// Asks for the vehicle's motor audio piece.
	/// </summary>
	public class MotorAudioDescriptor : AudioDescriptor
	{
	}
}
