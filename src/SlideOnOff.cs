/*
 * Plays a slide-on and a slide-off clip on this object's Animation component, with optional
 * one-shot sounds and InvokerComponent triggers for each. Slide-off can be scheduled after
 * slide-on, for the clip length plus additionalOnTime. With realTime set, the timing uses a
 * DeltaRealtime countdown in Update; otherwise it uses Invoke. A slide-off requested while
 * slide-on still plays is postponed to its end. With disableAfterSlideOff, Update waits for the
 * off clip to finish, then returns the object to its pool or detaches and deactivates it. The
 * Reset methods jump a clip to its start or end by sampling.
 */
using UnityEngine;

public class SlideOnOff : MonoBehaviour
{
    public AnimationClip slideOn;
    public AnimationClip slideOff;
    public AudioClip slideOnSound;
    public AudioClip slideOffSound;
    public bool automaticSlideOff = true;
    public bool crossfadeOff = true;
    public float additionalOnTime;
    public bool forceSampleOnSlideOn;
    public bool resetOnEnable;
    public InvokerComponent slideOnInvoke;
    public InvokerComponent slideOffInvoke;
    public bool alwaysImmediateSlideOff;
    public bool disableAfterSlideOff;
    public bool objectPooled;
    public bool realTime;
    /// <summary>
    /// Seconds left before an automatic slide-off in realTime mode; 0 means none is pending.
    /// </summary>
    float realTimeSlideOffTimer;
    public bool ignoreDoubleSlides;
    /// <summary>
    /// Set when slide-off starts with disableAfterSlideOff, cleared once Update removes the object.
    /// </summary>
    bool disabling;
    /// <summary>
    /// Clip names used as keys into the Animation component; they stay empty when a clip is
    /// unassigned.
    /// </summary>
    private string slideOnName = string.Empty;
    private string slideOffName = string.Empty;
    AudioSource audioComponent;

    private void Awake()
    {
        if (slideOn != null)
        {
            slideOnName = slideOn.name;
        }
        if (slideOff != null)
        {
            slideOffName = slideOff.name;
        }

        // Filled from the audio shortcut only if not already set.
        if (audioComponent == null)
        {
            audioComponent = audio;
        }
    }

    private void Update()
    {
        if (realTime && realTimeSlideOffTimer > 0)
        {
            // Counts down with capped real delta time so the delay ignores time scale; reaching 0
            // triggers slide-off once and clears the timer.
            realTimeSlideOffTimer -= DeltaRealtime.deltaRealtimeCapped;
            if (realTimeSlideOffTimer <= 0)
            {
                realTimeSlideOffTimer = 0;
                SlideOff();
            }
        }
        if (disabling)
        {
            // With no slide-off clip, the object is removed on the next Update.
            if (slideOff == null || animation[slideOffName].normalizedTime >= 1)
            {
                disabling = false;
                if (objectPooled)
                {
                    ObjectPoolManager.DestroyPooled(gameObject);
                }
                else
                {
                    gameObject.transform.parent = null;
                    gameObject.SetActiveRecursivelyNoAlloc(false);
                }
            }
        }
    }

    public float GetSlideOnLength()
    {
        if (slideOn == null || animation[slideOnName] == null)
        {
            return 0;
        }
        return animation[slideOnName].length;
    }

    /// <summary>
    /// Seconds left of the slide-on clip while it plays, otherwise 0; e.g. a 1.5 s clip at time 0.5
    /// gives 1.
    /// </summary>
    public float GetSlideOnTimeLeft()
    {
        if (slideOn == null || animation[slideOnName] == null)
        {
            return 0;
        }
        if (animation[slideOnName].enabled)
        {
            return animation[slideOnName].length - animation[slideOnName].time;
        }
        return 0;
    }

    public float GetSlideOffLength()
    {
        if (slideOff == null || animation[slideOffName] == null)
        {
            return 0;
        }
        return animation[slideOffName].length;
    }

    /// <summary>
    /// Seconds left of the slide-off clip while it plays, otherwise 0.
    /// </summary>
    public float GetSlideOffTimeLeft()
    {
        if (slideOff == null || animation[slideOffName] == null)
        {
            return 0;
        }

        if (animation[slideOffName].enabled)
        {
            return animation[slideOffName].length - animation[slideOffName].time;
        }
        return 0;
    }

    public bool OnScreen()
    {
        // True while slide-on plays, or while slide-off plays and has not reached its end.
        return animation[slideOnName].enabled || (slideOff != null && animation[slideOffName].enabled && animation[slideOffName].normalizedTime < 1);
    }

    public float SlideOn()
    {
        // Cancels every pending Invoke and the realtime countdown, so an earlier automatic
        // slide-off cannot fire during this slide.
        CancelInvoke();
        realTimeSlideOffTimer = 0;
        if (animation[slideOnName] == null)
        {
            Debug.LogWarning(GetType().Name + ".SlideOn(): There is no animation called " + slideOnName + ".");
            return 0;
        }
        // With ignoreDoubleSlides, a repeat call while the clip is playing leaves it running and
        // returns the time left instead of restarting.
        if (ignoreDoubleSlides && animation[slideOnName].enabled)
        {
            return Mathf.Max(0, animation[slideOnName].length - animation[slideOnName].time);
        }
        // Stop then Play restarts the clip from the beginning even if it was mid-play.
        animation.Stop(slideOnName);
        animation.Play(slideOnName);
        if (forceSampleOnSlideOn)
        {
            // Sample applies the clip's first pose immediately rather than at the next animation
            // update.
            animation.Sample();
        }
        if (audioComponent != null && slideOnSound != null)
        {
            audioComponent.PlayOneShot(slideOnSound, AudioListener.volume);
        }
        if (automaticSlideOff)
        {
            // E.g. a 1 s clip with additionalOnTime 2 schedules slide-off 3 s after this call,
            // while the return value is just the 1 s clip length.
            float timeLeft = additionalOnTime + animation[slideOnName].length;
            if (realTime)
            {
                realTimeSlideOffTimer = timeLeft;
            }
            else
            {
                Invoke("SlideOff", timeLeft);
            }
        }
        if (slideOnInvoke != null)
        {
            slideOnInvoke.Fire();
        }
        return animation[slideOnName].length;
    }

    public float SlideOff()
    {
        return SlideOff(false);
    }

    public float SlideOff(bool force)
    {
        CancelInvoke("SlideOff");
        realTimeSlideOffTimer = 0;
        // force skips waiting for slide-on; alwaysImmediateSlideOff makes every call forced.
        force = force || alwaysImmediateSlideOff;
        // If slide-on is still playing, slide-off is rescheduled for its end, and the return
        // covers both clips: e.g. 0.4 s of slide-on left plus a 1 s off clip returns 1.4.
        if (!force && animation[slideOnName].enabled && animation[slideOnName].normalizedTime < 1)
        {
            float timeLeft = animation[slideOnName].length - animation[slideOnName].time;
            if (realTime)
            {
                realTimeSlideOffTimer = timeLeft;
            }
            else
            {
                Invoke("SlideOff", timeLeft);
            }
            if (slideOff != null)
            {
                timeLeft += animation[slideOffName].length;
            }
            return timeLeft;
        }
        if (audioComponent != null && slideOffSound != null)
        {
            audioComponent.PlayOneShot(slideOffSound, AudioListener.volume);
        }
        // Without an off clip, the on clip is reset to its first frame instead, and 0 is returned.
        if (slideOff == null)
        {
            ResetAtStartOfOn();
            if (disableAfterSlideOff)
            {
                disabling = true;
            }
            return 0;
        }
        // CrossFade blends from whatever is playing into the off clip; otherwise the off clip
        // restarts at once.
        if (crossfadeOff)
        {
            animation.CrossFade(slideOffName);
        }
        else
        {
            animation.Stop(slideOffName);
            animation.Play(slideOffName);
        }
        if (slideOffInvoke != null)
        {
            slideOffInvoke.Fire();
        }
        if (disableAfterSlideOff)
        {
            disabling = true;
        }
        return animation[slideOffName].length;
    }

    /// <summary>
    /// Turns back on the Animation component that OnDisable switched off; resetOnEnable puts the
    /// object in the end pose of the off clip.
    /// </summary>
    private void OnEnable()
    {
        animation.enabled = true;
        if (resetOnEnable)
        {
            ResetAtEndOfOff();
        }
    }

    private void OnDisable()
    {
        animation.enabled = false;
    }

    public void ResetAtStartOfOff()
    {
        animation.Stop(slideOnName);
        ResetAt(slideOffName, 0);
    }

    public void ResetAtEndOfOff()
    {
        animation.Stop(slideOnName);
        ResetAt(slideOffName, 1);
    }

    public void ResetAtStartOfOn()
    {
        animation.Stop(slideOffName);
        ResetAt(slideOnName, 0);
    }

    public void ResetAtEndOfOn()
    {
        animation.Stop(slideOffName);
        ResetAt(slideOnName, 1);
    }

    /// <summary>
    /// Stops audio and cancels all pending slide-offs, then sets the clip to the given normalized
    /// time (0 start, 1 end), samples it so the pose applies, and stops it so it does not keep
    /// playing. An unknown clip name returns after the cancelling.
    /// </summary>
    private void ResetAt(string animationName, float normalizedTime)
    {
        if (audioComponent != null)
        {
            audioComponent.Stop();
        }
        CancelInvoke();
        realTimeSlideOffTimer = 0;
        if (animation[animationName] == null)
        {
            return;
        }
        if (!animation[animationName].enabled)
        {
            animation.Play(animationName);
        }

        animation[animationName].normalizedTime = normalizedTime;
        animation.Sample();
        animation.Stop(animationName);
    }
}
