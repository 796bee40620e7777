/*
 * Replay player contract: load recorded data from a BinaryReader, then play by index, pause and
 * unpause.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay {
public interface IReplayPlayer {
	void InitPlayer();
	void Play(int index);
	void Pause();
	void Unpause();
	void LoadData(BinaryReader reader, int lastIndex);
	void LoadDefaultData(BinaryReader reader);
}
}
