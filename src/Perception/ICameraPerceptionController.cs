using System;

namespace Perception
{
    /// <summary>
    /// Performs the presentation of a 3d Scene using a Unity Camera.
    /// </summary>
    public interface ICameraPerceptionController
    {
        /// <summary>
        /// Pushed through OnCeilingChanged and polled through IsRoofed; both carry a bool.
        /// </summary>
        event Action<bool> OnCeilingChanged;
        bool IsRoofed { get; }
    }
}
