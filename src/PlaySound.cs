/*
 * Plays a clip as one-shots on an AudioSource, either on demand or after each configured delay
 * counts down, and can drive the source's volume and pitch from two transforms' local x positions.
 * Enabling the component restarts the countdowns, and Update advances them each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlaySound : MonoBehaviour
{
    public AudioClip clip;
    public AudioSource audioSource;
    public bool realTimeIntervals;
    public Transform volumeHack;
    public Transform pitchHack;
    public float[] intervals;
    List<float> intervalsUpdated;

    void Awake()
    {
        // Awake runs before OnEnable, so the list exists before PlayIntervals fills it.
        intervalsUpdated = new List<float>(intervals.Length);
    }

    void Start()
    {
        if (audioSource == null)
        {
            // Falls back to the AudioSource on this GameObject.
            audioSource = audio;
        }
    }

	void OnDisable()
	{
		CancelInvoke();
	}

	void OnEnable()
	{
		PlayIntervals ();
	}

    public void PlayIntervals()
    {
        // Clearing first restarts every countdown rather than appending duplicates.
        intervalsUpdated.Clear();
        intervalsUpdated.AddRange(intervals);
    }

    public void PlaySoundPlay()
    {
        Play();
    }

    public void Play()
    {
        if (audioSource != null && clip != null)
        {
            audioSource.PlayOneShot(clip);
        }
    }

    public void PlayAudioSourceDefault()
    {
        audioSource.Play();
    }

    public void Stop()
    {
        audioSource.Stop();
    }

    public void Update()
    {
        if (intervalsUpdated.Count > 0)
        {
            var deltaTime = Time.deltaTime;
            if (realTimeIntervals)
            {
                deltaTime = DeltaRealtime.deltaRealtime;
            }

            for (int i = 0; i < intervalsUpdated.Count; i++)
            {
                // With 0.5 and 0.2 per frame, the entry goes 0.3, 0.1, then -0.1, which plays
                // once; it is then no longer positive, so it never plays again.
                if (intervalsUpdated[i] > 0)
                {
                    intervalsUpdated[i] -= deltaTime;
                    if (intervalsUpdated[i] < 0)
                    {
                        Play();
                    }
                }
            }
        }

        if (volumeHack != null)
        {
            // The transform's local x becomes the volume every frame.
            audioSource.volume = volumeHack.localPosition.x;
        }

        if (pitchHack != null)
        {
            audioSource.pitch = pitchHack.localPosition.x;
        }
    }
}
