/*
 * Plays animation clips on the start-screen chopper when its menu transitions on or off. The
 * chopper is found by tag through CachedUniqueTagObjectMap after post-load, and looked up again on
 * demand while it is still missing.
 */
using UnityEngine;

public class StartScreenChopperActivator : MonoBehaviour
{
    public string startScreenChopperTag = "StartScreenChopper";
    
    public AnimationClip transitionOnAnimation;
    public AnimationClip transitionOffAnimation;

    public UIMenuManager.TransitionType offOnTransition = UIMenuManager.TransitionType.Back;
    public bool reverseOn = false;

    GameObject chopper;
	
	void Awake ()
    {
        // Registered here and paired with the unregister in OnDestroy.
        InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}

    void OnDestroy()
    {
        InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
    }
	
    public void OnPostLoad()
    {
        chopper = CachedUniqueTagObjectMap.GetObject(startScreenChopperTag);
    }

	void OnTransitionOn(UIMenuManager.TransitionType direction)
	{
        // With reverseOn off, transitions in the offOnTransition direction are skipped; with it
        // on, only that direction plays. Example: with the default Back and reverseOn off, a
        // Forward transition plays the on clip.
        if ((!reverseOn && direction == offOnTransition) || (reverseOn && direction != offOnTransition)) return;
		
        if (chopper == null)
        {
            chopper = CachedUniqueTagObjectMap.GetObject(startScreenChopperTag);
        }
        if (chopper != null && chopper.animation != null && transitionOnAnimation != null)
        {
            chopper.animation.CrossFade(transitionOnAnimation.name);
        }
	}

    void OnTransitionOff(UIMenuManager.TransitionType direction)
	{
        // The off clip plays only for offOnTransition, whatever reverseOn is.
        if (direction != offOnTransition) return;

        if (chopper == null)
        {
            chopper = CachedUniqueTagObjectMap.GetObject(startScreenChopperTag);
        }
        if (chopper != null && chopper.animation != null && transitionOffAnimation != null)
        {
            chopper.animation.CrossFade(transitionOffAnimation.name);
        }
    }
}
