// Stand-in for the Unity engine (sound: AudioSource, AudioClip, mixer snapshots): plain, it only holds state the game's scripts set and tests read.
using System;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        [NonSerialized] bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        // The snapshot last transitioned to.
        public static AudioMixerSnapshot current;

        public void TransitionTo(float timeToReach) { current = this; }
    }
}
