/*
 * Driver aid contract for ABS, ESP and ASR, each with active, enabled and engaged flags, setters
 * for active and enabled, and a toggle. The differential lock has only an active state.
 */
namespace VehicleDynamics
{
    public interface IAids
    {
        bool IsAbsActive { get; }

        bool IsAbsEnabled { get; }

        bool IsAbsEngaged { get; }

        bool IsDifferentialLockActive { get; }

        bool IsEspActive { get; }

        bool IsEspEnabled { get; }

        bool IsEspEngaged { get; }

        bool IsAsrActive { get; }

        bool IsAsrEnabled { get; }

        bool IsAsrEngaged { get; }

        /// <summary>
        /// No setter exists for any Engaged flag, so through this interface those flags are
        /// read-only.
        /// </summary>
        void SetAbsActive(bool active);

        void SetAbsEnabled(bool enabled);

        bool ToggleAbs();

        void SetDifferentialLockActive(bool active);

        bool ToggleDifferentialLock();

        void SetEspActive(bool active);

        void SetEspEnabled(bool enabled);

        bool ToggleEsp();

        void SetAsrActive(bool active);

        void SetAsrEnabled(bool enabled);

        bool ToggleAsr();
    }
}
