// Stand-in for the engine's audio (AudioSource, AudioClip, AudioListener): plain values, no sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;

        // A blank clip; its length is lengthSamples / frequency seconds.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        private float playingUntil = -1f;

        public bool isPlaying => Time.time < playingUntil;
        public void Play() => playingUntil = Time.time + (clip != null ? clip.length : 0f);
        public void PlayOneShot(AudioClip oneShot) { }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { }
        public void Stop() => playingUntil = -1f;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
        static AudioListener() => Engine.Resetting += () => volume = 1f;
    }
}
