/*
 * Screen sleep timeout is raised to at least 600 seconds on transition on and at least 120 on
 * transition off, never below its Awake value.
 */
using UnityEngine;

public class SleepTimeoutOff : MonoBehaviour {
	
	const int minDimTime = 120;
	const int playingSleepTimeMin = 600;
	
	int defaultSleepTimout = 0;
	void Awake()
	{
		defaultSleepTimout = Screen.sleepTimeout;
	}
	
	void OnTransitionOn(UIMenuManager.TransitionType direction)
	{
		Screen.sleepTimeout = Mathf.Max(defaultSleepTimout, playingSleepTimeMin);
	}
	
	void OnTransitionOff(UIMenuManager.TransitionType direction)
	{
		Screen.sleepTimeout = Mathf.Max(defaultSleepTimout, minDimTime);
	}
}
