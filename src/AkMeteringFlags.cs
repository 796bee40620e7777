using UnityEngine;



/// Platform-independent definition of bus metering flags.
/// \sa
/// - bus-callback
/// - AK::SoundEngine::RegisterBusMeteringCallback
/// - AK::SoundEngine::UnregisterBusMeteringCallback
/// \akinclude
public enum AkMeteringFlags : int
{
	AK_NoMetering = 0x0, ///< Bus not monitored
	AK_EnableBusMeter_Peak = 0x1, ///< Monitor peak of all the signal.
	AK_EnableBusMeter_TruePeak = 0x2, ///< Monitor true peak of all the signal (more CPU costly)
	AK_EnableBusMeter_RMS = 0x4, ///< Monitor RMS of the signal passing this bus.
	/// <summary>
	/// KPower skips 0x8. For example, Peak|RMS|KPower is 0x15.
	/// </summary>
	AK_EnableBusMeter_KPower = 0x10, ///< Monitor K-weighted power of the signal passing this bus.
}
