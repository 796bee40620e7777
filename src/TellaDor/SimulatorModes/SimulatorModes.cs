/*
 * Stores the simulator's current Mode in a settable property and answers which mode is active.
 * Each check compares that one value, so at most one check is true at a time.
 */
using TellaDor.SimulatorModes;

namespace TellaDor.SimulatorModes
{
    public class SimulatorModes : ISimulatorModes
    {
        public SimulatorModes()
        {
        }

        public Mode Mode
        {
            get; set;
        }

        public bool IsSimulationMode()
        {
            return Mode == Mode.Simulation;
        }

        public bool IsInstructorMode()
        {
            return Mode == Mode.Instructor;
        }

        public bool IsReplayMode()
        {
            return Mode == Mode.Replay;
        }

        public bool IsTestSceneMode()
        {
            return Mode == Mode.TestScene;
        }
    }
}
