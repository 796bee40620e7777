using System.Collections.Generic;
using TellaDor.Log;
using UnityEngine;
using UnityEngine.VR;

namespace TellaDor.Services.VR
{
    /// <summary>
    /// The VR platform: VR when a headset is present. No calibration is stored yet (no piece is
    /// named), so every piece keeps its own position; no hand tracking is driven.
    /// </summary>
    public class GlobalVRService : IGlobalVRService
    {
        private IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly string logTag = typeof(GlobalVRService).Name;

        private readonly Dictionary<CalibrableObject.CalibrablePiece, Vector3> calibration = new Dictionary<CalibrableObject.CalibrablePiece, Vector3>();

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public string ServiceName
        {
            get { return GetType().ToString(); }
        }

        public bool IsServiceReady { get; private set; }

        public void GlobalInitialization()
        {
            logger.Log(logTag, IsVR() ? "VR headset present: " + VRDevice.model : "No VR headset");
            LoadCalibration();
            IsServiceReady = true;
            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
        }

        public bool IsVR()
        {
            return VRDevice.isPresent;
        }

        public bool UsesLeapMotion()
        {
            return false;
        }

        /// <summary>
        /// Starts from no calibrated piece.
        /// </summary>
        public void LoadCalibration()
        {
            calibration.Clear();
        }

        /// <summary>
        /// A piece without calibration gives the origin (no offset).
        /// </summary>
        public Vector3 GetCalibratedPosition(CalibrableObject.CalibrablePiece piece)
        {
            Vector3 position;
            return calibration.TryGetValue(piece, out position) ? position : Vector3.zero;
        }

        /// <summary>
        /// Nothing is drawn for the base stations without a headset; the request is logged.
        /// </summary>
        public void DebugBaseStations(bool debug)
        {
            logger.Log(logTag, "Base stations debug: " + debug);
        }

        public void SetDebugCenter(Transform parent)
        {
            logger.Log(logTag, "Debug center: " + (parent != null ? parent.name : "none"));
        }
    }
}
