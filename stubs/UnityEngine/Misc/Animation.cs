// Stand-in for the Unity engine: Animator, Animation and ParticleSystem (nothing moves; the animator's parameters and the animation's play state are kept).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Parameters by name; a set trigger stays set until ResetTrigger (no state machine consumes it).
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        // The state last asked for with Play.
        public string playedState { get; private set; }

        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { playedState = stateName; }
    }

    public class Animation : Behaviour
    {
        [SerializeField] bool playing;

        public bool isPlaying { get { return playing; } }

        public bool Play() { playing = true; return true; }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] bool emissionEnabled = true;

        public Color startColor = Color.white;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { }
        public void Stop() { }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
        }
    }
}
