// Stand-in for Unity's UnityEngine.Audio.AudioMixer: nothing is mixed; exposed parameters set by name are
// kept and read back.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            m_Parameters[name] = value;
            return true;
        }

        /// <summary>False (and 0) for a parameter never set.</summary>
        public bool GetFloat(string name, out float value) => m_Parameters.TryGetValue(name, out value);
    }
}
