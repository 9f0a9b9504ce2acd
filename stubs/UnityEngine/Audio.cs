// Stand-in for the Unity engine's audio classes (UnityEngine): AudioSource and AudioClip.
// They keep their state (clip, volume, playing); no sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds (the clips here are blank).</summary>
        public float length { get { return 0.0f; } }
    }

    public class AudioSource : Behaviour
    {
        [System.NonSerialized] internal bool m_Playing;
        public AudioClip clip;
        public float volume = 1.0f;
        public bool loop;

        public bool isPlaying { get { return m_Playing; } }

        public void Play()
        {
            m_Playing = true;
        }

        public void Pause()
        {
            m_Playing = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }
}
