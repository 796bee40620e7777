using UnityEngine;

namespace TellaDor.Services.VR
{
    /// <summary>
    /// A piece of the cab whose position the VR calibration sets.
    /// </summary>
    public class CalibrableObject : MonoBehaviour
    {
        /// <summary>
        /// The calibrated pieces; none is named by the code yet.
        /// </summary>
        public enum CalibrablePiece
        {
        }
    }
}
