/*
 * Replay recorder contract: each recorder has an ID and a rate, records into its MemoryStream per
 * index when needed, and raises OnDispose.
 */
using System;
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay {
public interface IReplayRecorder {
	RecorderID ID { get; }
	int Rate { get; }
	MemoryStream RecordStream { get; }
	void InitRecorder();
	void Record(int index);
	bool NeedToRecord(int index);
	bool ShouldAddRecorder();
	void DefaultConfiguration();

	event Action<IReplayRecorder> OnDispose;
}
}
