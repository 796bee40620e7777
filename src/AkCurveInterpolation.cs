using UnityEngine;



/// Interpolation curve types.
/// \sa AudioEngine::UpdateFade
public enum AkCurveInterpolation : int
{
	/// <summary>
	/// Values 0 to 8 are the fade curves, in order from Log3 through Exp3.
	/// </summary>
	AkCurveInterpolation_Log3 = 0x0,	///< Same as natural fade, except from 0 to -20db.
	AkCurveInterpolation_Sine = 0x1,	///< Starts off as logarithmic, moves to linear in a sinusoidal fashion.
	AkCurveInterpolation_Log1 = 0x2,	///< Same as Wwise natural fade.
	AkCurveInterpolation_InvSCurve = 0x3,	///< Inverted "S" curve - the opposite of natural fade - Slow/Fast/Slow transition.
	AkCurveInterpolation_Linear = 0x4,	///< Constant slope.  Slow attack, quick decay.
	AkCurveInterpolation_SCurve = 0x5,	///< "S" curve - Fast/Slow/Fast transition.
	AkCurveInterpolation_Exp1 = 0x6,	///< Inverse of AkCurveInterpolation_Log1.
	AkCurveInterpolation_SineRecip = 0x7,	///< Mirror of AkCurveInterpolation_Sine.  Quick attack, slow decay and almost linear cap-off at max.
	AkCurveInterpolation_Exp3 = 0x8,	///< Inverse of AkCurveInterpolation_Log3.
	/// <summary>
	/// Shares 8 with Exp3, so converting 8 to a name may give either. Constant, at 9, lies above
	/// this bound.
	/// </summary>
	AkCurveInterpolation_LastFadeCurve = 0x8,	///< Do not use - for internal use only
	AkCurveInterpolation_Constant = 0x9,	///< Constant to maximum value.
}
