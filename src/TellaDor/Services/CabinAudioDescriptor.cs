namespace TellaDor.Services
{
	/// <summary>
	/// Asks for the vehicle's cabin audio piece.
	/// </summary>
	public class CabinAudioDescriptor : AudioDescriptor
	{
	}
}
