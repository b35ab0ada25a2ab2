// Stand-in for Unity's UnityEngine.AudioSource: no sound; it records what was last played.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        // Record of playback: the last clip started and how many were started.
        public AudioClip lastPlayed;
        public int playCount;

        public void Play()
        {
            PlayOneShot(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            lastPlayed = clip;
            playCount++;
        }
    }
}
