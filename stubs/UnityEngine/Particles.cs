// Stand-in for the Unity engine's particle classes (UnityEngine): ParticleSystem, the legacy
// ParticleEmitter and ParticleRenderer, and ParticleSystemRenderer. They keep their settings; nothing
// is emitted or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public bool loop = true;

        public void Play() { }
        public void Stop() { }
        public void Emit(int count) { }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public float minEnergy = 1.0f;
        public float maxEnergy = 1.0f;
    }

    public class ParticleRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float lengthScale = 2.0f;
    }
}
