// Stand-in for the Unity engine: audio components and clips (nothing is heard; the play state is kept).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public float time;
        public float spatialBlend;
        public bool spatialize;
        [SerializeField] bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play() { playing = true; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { playing = false; time = 0f; }
        public void Pause() { playing = false; }
    }

    public class AudioListener : Behaviour
    {
    }
}
