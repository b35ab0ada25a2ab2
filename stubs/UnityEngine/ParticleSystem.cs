// Stand-in for Unity's UnityEngine.ParticleSystem: nothing is drawn; it records play state and
// how many particles were emitted.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public int particleCount { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Emit(int count)
        {
            particleCount += count;
        }
    }
}
