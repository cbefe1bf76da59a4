// Stand-in for the Unity engine: Animator, Animation and ParticleSystem (nothing moves; parameters and play state are kept).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Parameters by name; a set trigger stays set until ResetTrigger (no state machine consumes it).
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        // The state last asked for with Play.
        public string playedState { get; private set; }

        T Get<T>(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }

        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters[name] = false; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return Get<int>(name); }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { playedState = stateName; }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        [SerializeField] bool playing;

        public bool isPlaying { get { return playing; } }

        public bool Play() { playing = true; return true; }
        public void Stop() { playing = false; }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] bool emissionEnabled = true;
        [SerializeField] bool playing;

        public bool isPlaying { get { return playing; } }
        public Color startColor = Color.white;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
        }
    }
}
