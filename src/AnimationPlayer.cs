/*
 * Wraps an Animation component, defaulting to the one on the same GameObject, so callers can play,
 * cross-fade, queue, stop and sample clips by AnimationClip. With addClips set, a clip the
 * Animation does not yet hold is added under its own name before use. LastPlayed reports the last
 * clip passed to a play, cross-fade or queue call, or defaultLastPlayed before any such call.
 */
using UnityEngine;

public class AnimationPlayer : MonoBehaviour
{
	public Animation animationNode;
	public bool addClips;
	public bool sampleOnAwake;
	
	public AnimationClip defaultLastPlayed;
	
	AnimationClip lastPlayed;
	
	void Awake() {
		
		if (animationNode == null) animationNode = animation;
		
		// Play, Sample and Stop apply the default clip's starting pose during Awake and leave
		// nothing playing.
		if (sampleOnAwake) {
			animationNode.Play();
			animationNode.Sample();
			animationNode.Stop();
		}
		
		lastPlayed = defaultLastPlayed;
	}
	
	public AnimationClip LastPlayed {
		get {
			return lastPlayed;
		}
	}

	public void PlayAnimation(AnimationClip clip) {
	
		// animationNode stays null when the GameObject has no Animation, so every method checks
		// it.
		if (animationNode == null) return;
		
		// Without addClips, the clip must already be registered on the Animation under its name.
		if (addClips && animationNode[clip.name] == null) {
			animationNode.AddClip(clip, clip.name);
		}
	
		lastPlayed = clip;
		
		animationNode.Play(clip.name);
	}
	
	public void SetNormalizedTime(AnimationClip clip, float normalizedTime) {
	
		if (animationNode == null) return;
		
		string clipName = clip.name;
		
		// Changes only a state that exists and is enabled, which means it is playing; otherwise
		// the call has no effect.
		if (animationNode[clipName] != null && animationNode[clipName].enabled) animationNode[clipName].normalizedTime = normalizedTime;
	}
	
	public void CrossFadeAnimation(AnimationClip clip, float fadeLength) {
		
		if (animationNode == null) return;
		
		if (addClips && animationNode[clip.name] == null) {
			animationNode.AddClip(clip, clip.name);
		}
		
		lastPlayed = clip;
		
		animationNode.CrossFade(clip.name, fadeLength);
	}
	
	public void QueueAnimation(AnimationClip clip) {

		if (animationNode == null) return;

		if (addClips && animationNode[clip.name] == null) {
			animationNode.AddClip(clip, clip.name);
		}
		lastPlayed = clip;
		
		animationNode.PlayQueued(clip.name);
	}
	
	public void StopAnimation(AnimationClip clip) {
		if (animationNode == null) return;
		
		animationNode.Stop(clip.name);
	}
	
	public void StopAnimations() {

		if (animationNode == null) return;
		
		animationNode.Stop();
	}
	
	public void Sample() {
		if (animationNode == null) return;
		
		animationNode.Sample();
	}
	
}
