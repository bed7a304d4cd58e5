// Engine stand-in: audio as state. A source "plays" for its clip's length (or on while looping);
// nothing is heard.
using System;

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
        public bool playOnAwake = true;
        public bool ignoreListenerPause;
        public bool ignoreListenerVolume;
        public float time { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public bool isPlaying { get { throw new NotImplementedException(); } }
        public void Play() { throw new NotImplementedException(); }
        public void Stop() { throw new NotImplementedException(); }
        public void Pause() { throw new NotImplementedException(); }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { throw new NotImplementedException(); }

        internal static void StepAll(float dt) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
        internal static void Reset() { volume = 1f; pause = false; }
    }
}
