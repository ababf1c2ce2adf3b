// Stand-in for UnityEngine (Unity engine) and its audio module UnityEngine.Audio: sources that
// know whether they play, clips with a length, and a mixer that keeps its exposed parameters.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    // Plays from Play until Stop, or until its clip has run out when it does not loop.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public AudioMixerGroup outputAudioMixerGroup;
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;

        public bool isPlaying { get { return playing && clip != null && (loop || Time.unscaledTime - startedAt < clip.length); } }

        public void Play()
        {
            playing = true;
            startedAt = Time.unscaledTime;
        }

        public void Stop() { playing = false; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    // The host makes a mixer asset with the names of the parameters it exposes.
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public AudioMixer(params string[] exposedParameters)
        {
            foreach (string p in exposedParameters) parameters[p] = 0f;
        }

        public bool SetFloat(string name, float value)
        {
            if (!parameters.ContainsKey(name)) return false;
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
    }
}
