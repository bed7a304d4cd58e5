/*
 * Runs one menu screen for UIMenuManager. Activate shows it and records the manager. Transition
 * plays every entry matching a transition type and returns the longest clip length. After an Off
 * transition, Update counts that length down before Deactivate hides the menu. The other public
 * methods pass navigation requests to the recorded manager, and do nothing or return 0 while none
 * is set.
 */
using UnityEngine;
using System;

public class UIMenu : MonoBehaviour
{
	/// <summary>
	/// Pairs a transition type with the clips for turning the menu on or off and with invokers
	/// fired as each direction starts; several entries may share a type, and all of them run.
	/// </summary>
	[Serializable]
	public class UIMenuTransition
	{
		public enum Direction { On, Off }

		public UIMenuManager.TransitionType transitionType;
		public AnimationClip[] onAnimations;
		public AnimationClip[] offAnimations;
		public bool inspectorFoldout;

		public InvokerComponent OnTransitionOn;
		public InvokerComponent OnTransitionOff;

		/// <summary>
		/// Copied by UIMenu.Transition into the menu's flag, which
		/// UIMenuManager.DontDetectInputBecauseOfTransition reads to decide whether input is
		/// ignored during the transition.
		/// </summary>
		public bool detectInputOnTransition = false;
		public bool detectInputOffTransition = false;

		public bool diableAllAfterOffTransition = true;


		public UIMenuTransition(UIMenuManager.TransitionType transitionType, AnimationClip[] newOnAnimations, AnimationClip[] newOffAnimations)
		{
			this.transitionType = transitionType;
			this.onAnimations = newOnAnimations;
			this.offAnimations = newOffAnimations;
			this.inspectorFoldout = false;
		}


		// Triggers the animation and returns the amount of time taken by the transition
		public float Trigger(Animation target, Direction direction, bool debugTransition)
		{
			if (target == null)
			{
				Debug.LogError("Target Animation component is null for transition " + transitionType + ". Animation aborted.");
				return 0;
			}

			AnimationClip[] animations = onAnimations;
			switch (direction)
			{
			case Direction.On:
				animations = onAnimations;
				if (OnTransitionOn != null)
				{
					OnTransitionOn.FireDebug(false);
				}
				break;
			case Direction.Off:
				animations = offAnimations;
				if (OnTransitionOff != null)
				{
					OnTransitionOff.FireDebug(false);
				}
				break;	
			}

			float completionTime = 0f;

			if (animations != null)
			{
				foreach(AnimationClip clip in animations)
				{
					bool canPlay = false;
					if (clip != null)
					{
						// A clip plays only if the Animation component holds a state of that name;
						// null or unregistered clips are skipped, with a warning only when
						// debugging.
						canPlay = target[clip.name] != null;
					}

					// If animation can't play a warning error is fired
					if (!canPlay)
					{
						if (debugTransition)
						{
							Debug.LogWarning(target.GetType().Name + " " + target.name + " transition " + transitionType + "+" + direction.ToString() + " failed to play animation " + (clip != null ? clip.name : "null") + ".");
						}
					}
					else
					{					
						// Stop before Play restarts a clip that is already running from its start,
						// and Sample applies the pose at once instead of on the next frame.
						target.Stop(clip.name);
						target.Play(clip.name);
						target.Sample();
                        // Clips run together, so the result is the longest one: clips of 0.5 and
                        // 1.2 seconds return 1.2.
                        completionTime = Mathf.Max(completionTime, target[clip.name].length);
					}
				}
			}
			else if (debugTransition)
			{
				Debug.LogWarning(target.GetType().Name + " " + target.name + " transition " + transitionType + "+" + direction.ToString() + " has no animations defined.");
			}
			
			return completionTime;
		}
	}

	public Animation animationComponent;
	public UIMenuTransition[] transitions;
	public bool debugTransitions;

	public InvokerComponent OnActivate;
	public InvokerComponent OnDeactivate;
	public bool disableAllAfterOffTransition = true;
	public UIMenu menuBackground;
	public bool keepCurrentBackground = false;

    private float deactivateDelay;
    private bool delayedDeactivate;
    private bool detectInputOnTransition = false;
    public bool DetectInputOnTransition
    {
        get
        {
            return detectInputOnTransition;
        }
    }


	public UIMenuManager currentMenuManager { get; set; }
	void SetCurrentMenuManager(UIMenuManager manager)
	{
		currentMenuManager = manager;
	}

	void Awake()
	{
		if (animationComponent == null)
		{
			// Falls back to the legacy Animation component on this GameObject; if that is missing
			// too, every Trigger logs an error and returns 0.
			animationComponent = animation;
			if (debugTransitions)
			{
				if (animationComponent == null)
				{
					Debug.LogWarning(GetType().Name + " " + name + " has no animationComponent set. Transitions will not work.");
				}
				else
				{
					Debug.Log(GetType().Name + " " + name + " has no animationComponent set. Defaulting to " + name + "'s Animation Component.");
				}
			}
		}
	}
	
	/// <summary>
	/// UIMenuManager calls this before an On transition, so the object is active for the animations
	/// and for the Update countdown.
	/// </summary>
	public void Activate(UIMenuManager manager)
	{
		gameObject.SetActive(true);

		currentMenuManager = manager;


		if (OnActivate != null)
		{
			OnActivate.FireDebug(false);
		}
	}
	
	public float Transition(UIMenuManager.TransitionType transitionType, UIMenuTransition.Direction direction)
	{
		// Cleared first so that any later transition, such as turning the menu back on, cancels a
		// deactivation still pending from an Off transition.
		delayedDeactivate = false;
		
		float time = 0f; // the length of the transition's animation

		bool transitionNotDefined = true;

		for (int i=0; i<transitions.Length; i++)
		{
			UIMenuTransition trans = transitions[i];

			// Matching entries all play, and time keeps the longest, e.g. 0.4 and 0.9 seconds give
			// 0.9; with several entries, the last one's input flag wins.
			if (trans.transitionType == transitionType)
			{
				transitionNotDefined = false;
				time = Mathf.Max(time, trans.Trigger(animationComponent, direction, debugTransitions));

				if (direction == UIMenuTransition.Direction.On)
				{
					detectInputOnTransition = transitions[i].detectInputOnTransition;

                  
					// DontRequireReceiver lets this GameObject lack an OnTransitionOn method;
					// components that have one receive the transition type.
					SendMessage("OnTransitionOn", transitionType, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					detectInputOnTransition = transitions[i].detectInputOffTransition;
					SendMessage("OnTransitionOff", transitionType, SendMessageOptions.DontRequireReceiver);
				}

				if (debugTransitions)
				{
                  

					Debug.Log(GetType().Name + " " + name + " transition " + transitionType + "+" + direction.ToString() + " starting.");
					Debug.Log(GetType().Name + " " + name + " transition " + transitionType + "+" + direction.ToString() + " length: " + time.ToString() + " seconds.");
				}
			}
		}

		if (debugTransitions && transitionNotDefined)
		{
			Debug.LogWarning(GetType().Name + " " + name + " transition " + transitionType + "+" + direction.ToString() + " undefined.");
		}
        

		// Hides the menu when the Off animations end; with no playable clip, time is 0 and the
		// menu hides on the next Update.
		if (direction == UIMenuTransition.Direction.Off
		    && disableAllAfterOffTransition)
		{
			delayedDeactivate = true;
			deactivateDelay = time;
		}

		return time;
	}

    void Update()
    {
		if (delayedDeactivate)
		{
			deactivateDelay -= DeltaRealtime.deltaRealtime;
			if (deactivateDelay <= 0)
			{
				Deactivate();
			}
		}
    }
	
	/// <summary>
	/// Reached from Update after an Off transition, or called directly by UIMenuManager when a
	/// change skips the Off animation; OnDeactivate fires while the object is still active.
	/// </summary>
	public void Deactivate()
	{
		delayedDeactivate = false;
		deactivateDelay = 0;
		
		if (OnDeactivate != null)
		{
			OnDeactivate.FireDebug(false);
		}

		gameObject.SetActive(false);
    }

	/// <summary>
	/// The manager is assigned in UIMenuManager.Awake and again by Activate. ShowMenu switches
	/// instantly because the manager uses BothInstant and plays no animation.
	/// </summary>
	public void ShowMenu(UIMenu menu, UIMenuManager.StackOptions stackOption)
	{
		if (currentMenuManager == null
		    || menu == null)
		{
			return;
		}
		currentMenuManager.ShowMenu(menu.name, stackOption);
	}
	
	public void ShowMenu(string menuName, UIMenuManager.StackOptions stackOption)
    {
        if (currentMenuManager == null)
        {
            return;
        }
		currentMenuManager.ShowMenu(menuName, stackOption);
    }

	public float TransitionToMenu(TransitionToMenuParameters parameters)
	{
        if (currentMenuManager == null)
        {
            return 0f;
        }
		return currentMenuManager.TransitionToMenu(parameters);
	}

    public float TransitionToMenu(UIMenu menu, UIMenuManager.TransitionType transitionType, UIMenuManager.StackOptions stackOption, UIMenuManager.TransitionOptions transitionOption)
    {
        if (currentMenuManager == null)
        {
            return 0f;
        }
        return currentMenuManager.TransitionToMenu(menu, transitionType, stackOption, transitionOption);
    }
	
    /// <summary>
    /// Passes the call to the three-argument overload, so start-screen menus also send the
    /// analytics event.
    /// </summary>
    public float TransitionToMenuActivity(UIMenu menu, UIMenuManager.TransitionType transitionType, UIMenuManager.StackOptions stackOption)
    {
        return TransitionToMenu(menu, transitionType, stackOption);
    }

	public float TransitionToMenu(UIMenu menu, UIMenuManager.TransitionType transitionType, UIMenuManager.StackOptions stackOption)
	{
        if (currentMenuManager == null)
        {
            return 0f;
        }
		// menu must not be null; menus tagged StartScreenWnd report an analytics event with the
		// loaded level before switching.
		if (menu.tag == "StartScreenWnd")
		{
			AnalyticsManager.OnEventSection(string.Empty, "level:" + Application.loadedLevel, "ui_main_1", string.Empty);
		}
		return currentMenuManager.TransitionToMenu(menu.name, transitionType, stackOption);
	}

	/// <summary>
	/// The manager plays both directions here. On platform ids 2 or 3, a QuitMessage target calls
	/// nativeJNI QuitGame and returns 0 instead.
	/// </summary>
	public float TransitionToMenu(string menuName, UIMenuManager.TransitionType transitionType, UIMenuManager.StackOptions stackOption)
	{
        if (currentMenuManager == null)
        {
            return 0f;
        }
		return currentMenuManager.TransitionToMenu(menuName, transitionType, stackOption);
	}


	public float TransitionToMenu(string menuName, UIMenuManager.TransitionType transitionType, UIMenuManager.StackOptions stackOption, UIMenuManager.TransitionOptions transitionOption)
    {
        if (currentMenuManager == null)
        {
            return 0f;
        }
        return currentMenuManager.TransitionToMenu(menuName, transitionType, stackOption, transitionOption);
    }

    public float TransitionMenuBackground(string backgroundName, UIMenuManager.TransitionType transitionType, UIMenuManager.TransitionOptions transitionOption)
    {
        if (currentMenuManager == null)
        {
            return 0f;
        }
        return currentMenuManager.TransitionMenuBackground(backgroundName, transitionType, transitionOption);
    }

	/// <summary>
	/// Pops without animation: the manager deactivates the top menu at once, reactivates the one
	/// beneath and resets its transition timer to 0.
	/// </summary>
	public void PopMenu()
	{
        if (currentMenuManager == null)
        {
            return;
        }
		currentMenuManager.PopMenu();
	}




	public float PopTransitionMenu()
	{
        if (currentMenuManager == null)
        {
            return 0f;
        }
		return currentMenuManager.PopTransitionMenu();
	}
	
	public float PopTransitionMenu(UIMenuManager.TransitionType transitionType)
	{
        if (currentMenuManager == null)
        {
            return 0f;
        }
		return currentMenuManager.PopTransitionMenu(transitionType);
	}

    /// <summary>
    /// Keeps only the bottom and top menus, then pops one with animation; with one menu or none
    /// stacked, it returns 0 and changes nothing.
    /// </summary>
    public float TransitionToBottomMenu(UIMenuManager.TransitionType transitionType)
	{
        if (currentMenuManager == null)
        {
            return 0f;
        }
        return currentMenuManager.TransitionToBottomMenu(transitionType);
	}

	/// <summary>
	/// Only the top menu plays Off; up to popCount entries are removed and then the new top turns
	/// on, so a popCount above the stack size empties the stack.
	/// </summary>
	public float PopTransitionMenu(UIMenuManager.TransitionType transitionType, int popCount)
	{
        if (currentMenuManager == null)
        {
            return 0f;
        }
		return currentMenuManager.PopTransitionMenu(transitionType, popCount);
	}


}
