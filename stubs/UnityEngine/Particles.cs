// Stand-in for the Unity engine's particle classes (UnityEngine): ParticleSystem, the legacy
// ParticleEmitter and ParticleRenderer, and ParticleSystemRenderer. They keep their state and count
// what they are asked to emit; nothing is drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [System.NonSerialized] internal bool m_Playing;
        public bool enableEmission = true;
        public bool loop = true;
        public int emittedCount;     // particles asked for by Emit

        public bool isPlaying { get { return m_Playing; } }

        public void Play() { m_Playing = true; }
        public void Play(bool withChildren) { m_Playing = true; }
        public void Stop() { m_Playing = false; }
        public void Stop(bool withChildren) { m_Playing = false; }
        public void Emit(int count) { emittedCount += count; }
    }

    public class ParticleEmitter : Component
    {
        public bool enabled = true;
        public bool emit = true;
        public float minEnergy = 1.0f;
        public float maxEnergy = 1.0f;
        public int emittedCount;

        public void Emit(int count) { emittedCount += count; }
    }

    public class ParticleRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float lengthScale = 2.0f;
    }
}
