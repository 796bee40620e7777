/*
 * Replay format version and the top record of version, session header and exercise.
 */
namespace TellaDor.Services.Replay {
	public enum ReplayVersion {
		v0 = 0,
	}

	public struct ReplayTopInformation {
		public ReplayVersion version;
		public SessionInfo header;
		public ReplayExercise exercise;
	}
}
