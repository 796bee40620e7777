using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Marks an object that is recorded and replayed. The replay id names its prefab among the
    /// registered replay assets; the instance id tells its copies apart within one recording.
    /// </summary>
    public class ReplayIdentity : MonoBehaviour
    {
        [SerializeField]
        private string replayId;

        public string ReplayId
        {
            get { return replayId; }
        }

        public int InstanceID { get; set; }
    }
}
