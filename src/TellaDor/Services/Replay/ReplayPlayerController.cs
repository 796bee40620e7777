using System.Collections.Generic;
using System.IO;
using TellaDor.Log;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Plays one replayed object. Reads the object's recorders from the file: for each, its id and
    /// the length of its data as a short and an int, then the data, which the matching player
    /// loads; up to the END_GAMEOBJECT mark. A recorder without a player here is skipped by its
    /// length.
    /// </summary>
    public class ReplayPlayerController
    {
        private readonly IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly string logTag = "ReplayPlayerController";

        private List<IReplayPlayer> players = new List<IReplayPlayer>();

        public GameObject ReplayGo { get; private set; }

        public ReplayPlayerController(GameObject replayGo, DiContainer container, BinaryReader reader, int lastIndex)
        {
            ReplayGo = replayGo;

            for (RecorderID id = (RecorderID)reader.ReadInt16(); id != RecorderID.END_GAMEOBJECT; id = (RecorderID)reader.ReadInt16())
            {
                int length = reader.ReadInt32();
                IReplayPlayer player = CreatePlayer(id, container);

                if (ObjectUtil.IsNull(player))
                {
                    logger.LogWarning(logTag, string.Format("No player for recorder [{0}] of [{1}]", id, replayGo.name));
                    reader.BaseStream.Seek(length, SeekOrigin.Current);
                    continue;
                }

                player.LoadData(reader, lastIndex);
                players.Add(player);
            }

            foreach (IReplayPlayer player in players)
            {
                player.InitPlayer();
            }
        }

        /// <summary>
        /// The player component that ReplayCompatibility names for the recorder, added to the object
        /// and injected by ReplayResolver; null when no player reads that recorder.
        /// </summary>
        private IReplayPlayer CreatePlayer(RecorderID id, DiContainer container)
        {
            if (ReplayCompatibility.GetPlayerForRecorder(id) == null)
                return null;

            return ReplayResolver.PlayerResolve(ReplayGo, id, container);
        }

        public void Play(int index)
        {
            foreach (IReplayPlayer player in players)
            {
                player.Play(index);
            }
        }

        public void Pause()
        {
            foreach (IReplayPlayer player in players)
            {
                player.Pause();
            }
        }

        public void Unpause()
        {
            foreach (IReplayPlayer player in players)
            {
                player.Unpause();
            }
        }

        public void Destroy()
        {
            foreach (IReplayPlayer player in players)
            {
                Object.Destroy(player as Component);
            }
            players.Clear();
        }
    }
}
