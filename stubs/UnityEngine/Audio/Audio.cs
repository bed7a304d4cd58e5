// Engine stand-in: audio as state. A source "plays" for its clip's length (or on while looping);
// nothing is heard.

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
        float position, oneShotLeft;
        bool playing, paused;
        AudioClip oneShot;

        public float time { get { return position; } set { position = Mathf.Max(0f, value); } }
        public bool isPlaying { get { return !paused && (playing || oneShotLeft > 0f); } }
        /// <summary>What is heard: the source's clip while it plays, else a one-shot while it lasts, else null.</summary>
        internal AudioClip heard { get { return paused ? null : playing && clip != null ? clip : oneShotLeft > 0f ? oneShot : null; } }

        /// <summary>Starts the clip from its beginning; after Pause it goes on where it stopped, as in Unity 4.</summary>
        public void Play()
        {
            if (!Playable()) return;
            if (!paused) position = 0f;
            paused = false;
            playing = clip != null;
        }

        public void Stop() { playing = paused = false; position = oneShotLeft = 0f; }
        public void Pause() { if (isPlaying) paused = true; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        /// <summary>A one-shot plays beside the source's own clip; isPlaying holds while it lasts.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null && Playable()) { oneShotLeft = Mathf.Max(oneShotLeft, clip.length / Mathf.Abs(pitch)); oneShot = clip; }
        }

        bool Playable()
        {
            if (enabledFlag && gameObjectRef.activeInHierarchy) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        void Step(float dt)
        {
            if (paused || AudioListener.pause && !ignoreListenerPause) return;
            oneShotLeft = Mathf.Max(0f, oneShotLeft - dt);
            if (!playing) return;
            position += dt * Mathf.Abs(pitch);
            float length = clip != null ? clip.length : 0f;
            if (position < length) return;
            if (loop && length > 0f) position %= length;
            else { playing = false; position = 0f; }
        }

        internal override void EngineAwake() { if (enabledFlag && playOnAwake && clip != null) Play(); }
        internal override void EngineDisable() { Stop(); engineAwoken = false; }
        internal override void EngineEnabledChanged() { if (!engineAwoken) return; if (enabledFlag) EngineAwake(); else Stop(); }

        /// <summary>Sound runs in real time: the engine passes the unscaled frame time.</summary>
        internal static void StepAll(float dt)
        {
            foreach (AudioSource s in FindObjectsOfType(typeof(AudioSource))) s.Step(dt);
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
        internal static void Reset() { volume = 1f; pause = false; }
    }
}
