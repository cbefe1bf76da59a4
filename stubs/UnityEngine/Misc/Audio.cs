// Stand-in for the Unity engine: audio components and clips (nothing is heard; the play state is kept, a one-shot's until its clip ends).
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
        float oneShotsEnd;

        public bool isPlaying { get { return playing || Time.realtimeSinceStartup < oneShotsEnd; } }

        public void Play() { playing = true; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { oneShotsEnd = Mathf.Max(oneShotsEnd, Time.realtimeSinceStartup + clip.length); }
        public void Stop() { playing = false; time = 0f; oneShotsEnd = 0f; }
        public void Pause() { playing = false; }
    }

    public class AudioListener : Behaviour
    {
    }
}
