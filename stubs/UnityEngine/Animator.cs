// Stand-in for Unity's UnityEngine.Animator and RuntimeAnimatorController: nothing is animated. The
// parameters set are kept by name hash and read back, Play records each layer's state and time (read back
// by GetCurrentAnimatorStateInfo), speed and the controller are plain data.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public bool logWarnings = true;
        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, AnimatorStateInfo> m_States = new Dictionary<int, AnimatorStateInfo>();

        /// <summary>A stable id for a parameter or state name (CRC-32 of its UTF-8 bytes).</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return (int)~crc;
        }

        public void SetFloat(string name, float value) => m_Floats[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => m_Floats[id] = value;
        public float GetFloat(int id) => m_Floats.TryGetValue(id, out float v) ? v : 0f;
        public void SetBool(string name, bool value) => m_Bools[StringToHash(name)] = value;
        public bool GetBool(string name) => m_Bools.TryGetValue(StringToHash(name), out bool v) && v;

        public void Play(int stateNameHash, int layer, float normalizedTime) =>
            m_States[layer] = new AnimatorStateInfo { shortNameHash = stateNameHash, normalizedTime = normalizedTime };

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            m_States.TryGetValue(layerIndex, out AnimatorStateInfo s) ? s : default(AnimatorStateInfo);

        /// <summary>No recorded playback runs, so there is nothing to stop.</summary>
        public void StopPlayback() { }
    }
}
