/*
 * Simulator run modes and a contract to read, set and test the current mode.
 */
namespace TellaDor.SimulatorModes {
public enum Mode {
	Simulation,
  Instructor,
	Replay,
	TestScene
}

public interface ISimulatorModes {
	Mode Mode { get; set; }
	bool IsSimulationMode();
	bool IsInstructorMode();
	bool IsReplayMode();
	bool IsTestSceneMode();
}
}
