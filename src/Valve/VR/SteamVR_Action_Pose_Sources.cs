using System.Linq;

using UnityEngine;

namespace Valve.VR
{
	/// <summary>
	/// Invalid is 0, so a default role is never taken for a hand.
	/// </summary>
	public enum ETrackedControllerRole
	{
		Invalid = 0,    // Invalid value for controller type
		LeftHand = 1,   // Tracked device associated with the left hand
		RightHand = 2,  // Tracked device associated with the right hand
	}

	public enum ETrackedDeviceClass
	{
		Invalid = 0,				        // the ID was not valid.
		HMD = 1,					        // Head-Mounted Displays
		Controller = 2,				        // Tracked controllers
		GenericTracker = 3,			        // Generic trackers, similar to controllers
		TrackingReference = 4,		        // Camera and base stations that serve as tracking reference points
		DisplayRedirect = 5,		        // Accessories that aren't necessarily tracked themselves, but may redirect video output from other tracked devices
	}

	/// <summary>
	/// The values are grouped by hundreds: 1xx is calibrating and 2xx is running. The hundreds
	/// digit gives the phase, and the rest tells in range from out of range.
	/// </summary>
	public enum ETrackingResult
	{
		Uninitialized = 1,

		Calibrating_InProgress = 100,
		Calibrating_OutOfRange = 101,

		Running_OK = 200,
		Running_OutOfRange = 201,
	}

	/// <summary>
	/// Seated is 0 and therefore the default origin.
	/// </summary>
	public enum ETrackingUniverseOrigin
	{
		TrackingUniverseSeated = 0,			// Poses are provided relative to the seated zero pose
		TrackingUniverseStanding = 1,		// Poses are provided relative to the safe bounds configured by the user
		TrackingUniverseRawAndUncalibrated = 2,	// Poses are provided in the coordinate system defined by the driver.  It has Y up and is unified for devices of the same driver. You usually don't want this one.
	}
}
