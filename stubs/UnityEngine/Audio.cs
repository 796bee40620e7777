// Stand-in for Unity's UnityEngine.AudioSource, AudioClip and AudioListener: nothing is heard. A source's
// clip and settings are plain data read back; it is playing from Play until Stop.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        [System.NonSerialized] private bool m_Playing;

        public bool isPlaying => m_Playing;

        public void Play() => m_Playing = true;
        public void Stop() => m_Playing = false;
    }

    public class AudioListener : Behaviour
    {
    }
}
