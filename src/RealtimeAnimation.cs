/*
 * Lets animations keep playing at real-time speed while the game's time scale is reduced. Each
 * LateUpdate, SetTimeState chooses real-time or game-time mode. In real-time mode, every chosen
 * state's speed is set to 0 so Unity does not advance it, and LateUpdate then advances its time
 * from the DeltaRealtime values. With globalSync, every state is set to the same clock.
 */
using System.Collections.Generic;

using UnityEngine;


public class RealtimeAnimation : MonoBehaviour
{
	public bool realTimeAnimation = true;
	/// <summary>
	/// Only used with realTimeOnlyWhenSlow: with 1.0, a time scale of 0.5 switches to real time and
	/// a scale of 1.0 switches back.
	/// </summary>
	public float realTimeAnimationTimeScaleThreshold = 1.0f;
	public bool cappedRealtimeAnimation;
	public bool globalSync;
	public bool realTimeOnlyWhenSlow;
	public Animation animationNode;
	public AnimationClip[] specificAnimations;
	
	List<AnimationState> animationStateList = new List<AnimationState>(8);
	AnimationState[] animationStates;
	bool usingRealTime;
	
	void Start()
	{
		if (animationNode == null) {
			animationNode = animation;
		}
		
		animationStateList.Clear();
		
		// With no specific clips listed, every state on the Animation is driven.
		if (specificAnimations == null || specificAnimations.Length <= 0) {
			foreach (AnimationState state in animationNode) {
				animationStateList.Add(state);
			}
		}
		else {
			for (int i=0; i<specificAnimations.Length; ++i) {
				AnimationState state = animationNode[specificAnimations[i].name];
				animationStateList.Add(state);
			}
		}
		
		animationStates = animationStateList.ToArray();
		
		// Running LateUpdate here applies the chosen mode before the first frame.
		LateUpdate();
	}
		
	void SetTimeState()
	{
		// The mode changes only when the time scale crosses the threshold; usingRealTime records
		// the current mode between frames.
		if (realTimeOnlyWhenSlow) {
			if (usingRealTime) {
				if (Time.timeScale >= realTimeAnimationTimeScaleThreshold) {
					UseGameTime();
				}
			} else {
				if (Time.timeScale < realTimeAnimationTimeScaleThreshold) {
					UseRealTime();
				}
			}
		} else {
			if (realTimeAnimation) {
				UseRealTime();
			} else {
				UseGameTime();
			}
		}
	}
	
	void UseRealTime()
	{
		if (animationStates == null) {
			Debug.LogError("RealtimeAnimation.UseRealTime(): animationStates == null on object "+gameObject.name);
			return;
		}
		
		if (usingRealTime) {
			return;
		}
		
		usingRealTime = true;
		
		for (int i=0; i<animationStates.Length; ++i) {
			AnimationState state = animationStates[i];
			if (state != null) {
				// Speed 0 stops Unity's own advance, so the time written in LateUpdate is the only
				// thing moving the state.
				state.speed = 0.0f;
			}
		}
	}
	
	void UseGameTime()
	{
		if (animationStates == null) {
			Debug.LogError("RealtimeAnimation.UseGameTime(): animationStates == null on object "+gameObject.name);
			return;
		}
		
		if (!usingRealTime) {
			return;
		}
		
		usingRealTime = false;
		
		for (int i=0; i<animationStates.Length; ++i) {
			AnimationState state = animationStates[i];
			if (state != null) {
				// Resets the speed to exactly 1, replacing any other speed the state had.
				state.speed = 1.0f;
			}
		}
	}
	
	void LateUpdate()
	{
		if (animationStates == null) {
			Debug.LogError("RealtimeAnimation.LateUpdate(): animationStates == null on object "+gameObject.name);
			return;
		}
		
		SetTimeState();
		
		for (int i=0; i<animationStates.Length; ++i) {
			AnimationState state = animationStates[i];
			if (state == null || !state.enabled) {
				continue;
			}
			
			float delta = cappedRealtimeAnimation ? DeltaRealtime.deltaRealtimeCapped : DeltaRealtime.deltaRealtime;
			
			if (realTimeAnimation && usingRealTime) {
				// With globalSync, all states share realtimeSinceStartup, so separate objects
				// playing the same clip stay in phase.
				float time = globalSync ? Time.realtimeSinceStartup : state.time + delta;
				state.time = time;
			}
			else if (globalSync) {
				// In game time, Unity advances the state itself; the shared clock is only written
				// here when sync is requested.
				state.time = Time.time;
			}
		}
	}
}
