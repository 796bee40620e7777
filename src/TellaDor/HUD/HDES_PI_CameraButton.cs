/*
 * Camera button settings: a clone flag, the camera type, a student-or-instructor choice and the
 * camera it applies on.
 */
using UnityEngine;
using UnityEngine.UI;
using TellaDor.Services;

namespace TellaDor.HUD{
    public class HDES_PI_CameraButton : AbstractHComponentDescriptor {
        public bool IsCloneButton;
        public CAMERA_TYPES CameraButtonType;
        [Tooltip("True is student external camera. False is instructor external camera")]
        public bool ShowStudentCamera;
        public APPLY_ON_CAMERA ApplyOnCamera;
    }
}
