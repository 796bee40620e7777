using UnityEngine;

namespace TellaDor.Services.VR {
public interface IGlobalVRService : IGlobalService {
	bool IsVR();//To know if current platform supports VR, to be used in conjunction with "Application.isPlaying"
	/// <summary>
	/// Leap Motion use is reported separately from VR support.
	/// </summary>
	bool UsesLeapMotion();
	void LoadCalibration();
	Vector3 GetCalibratedPosition(CalibrableObject.CalibrablePiece piece);
	void DebugBaseStations(bool debug);
	void SetDebugCenter(Transform parent);
}
}
