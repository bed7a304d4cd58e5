/*
 * When a collider enters this object's trigger, cross-fades the AnimationPlayer on
 * DayNightCycle.GetInstance() to dayNightAnimation over fadeLength; the player is looked up once
 * in Awake.
 */
using UnityEngine;

public class LightingChangeTrigger : MonoBehaviour {

	public AnimationClip dayNightAnimation;
	public float fadeLength = 0.3f;
	
	private AnimationPlayer dayNightCycle;

	void Awake()
	{
		dayNightCycle = DayNightCycle.GetInstance().GetComponent<AnimationPlayer>();	
	}

	void OnTriggerEnter(Collider collider)
	{
		dayNightCycle.CrossFadeAnimation(dayNightAnimation,fadeLength);
	}

}
