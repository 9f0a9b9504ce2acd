// Stand-in for the Unity engine's audio classes (UnityEngine): AudioSource and AudioClip.
// They keep their state (clip, volume, playing); no sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds (settable so that a host can give its blank clips a length).</summary>
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        [System.NonSerialized] internal bool m_Playing;
        public AudioClip clip;
        public float volume = 1.0f;
        public bool loop;
        public int playCount;        // times Play/PlayOneShot was called

        public bool isPlaying { get { return m_Playing; } }

        public void Play()
        {
            m_Playing = true;
            playCount++;
        }

        public void Play(ulong delay)
        {
            Play();
        }

        public void Pause()
        {
            m_Playing = false;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1.0f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            playCount++;
        }
    }
}
