/*
 * Plays a clip picked at random from randomAnimations on this object's legacy Animation at random
 * intervals. Each play schedules the next one minWait to MaxWait seconds later, plus the length of
 * the current clip. Start adds initialAdditionalWait to the first wait. OnEnable resets the
 * animation to its end pose, and OnKill disables the component when stopOnKilled is set.
 */
using UnityEngine;

public class PlayAnimationsRandomly : MonoBehaviour {
	
	public bool playOnlyWhenVisible = true;
	
	public bool stopOnKilled = true;
	public float initialAdditionalWait = 0.0f;
	
	public float minWait;
	public float MaxWait;
	public AnimationClip[] randomAnimations;
	
	private float nextPlayTime = 0.0f;
	public Renderer mainRenderer;
	
	private void Start(){
		PickNextPlayTime();
		nextPlayTime += initialAdditionalWait;
	}
	
	private void PickNextPlayTime(){
		float totalExtraDelay = 0.0f;
		if( animation.clip != null ){
			totalExtraDelay = animation.clip.length;
		}
		// Example: minWait 2, MaxWait 4 and a 1.5 second current clip schedule the next play 3.5
		// to 5.5 seconds from now.
		nextPlayTime = Time.time + Random.Range( minWait, MaxWait ) + totalExtraDelay;
	}
	
	private void Update() {
		
		if( Time.time >= nextPlayTime ){
			PlayAnimation();
		}
	}
	
	private void PlayAnimation(){
		// When skipped for being off-screen, this returns before rescheduling, so it tries again
		// next frame.
		if( playOnlyWhenVisible && mainRenderer != null && !mainRenderer.isVisible ){	// if we want to make sure its all animated, or forced off, leave these off.
			return;
		}
		
		if( animation != null && randomAnimations != null && randomAnimations.Length > 0 ){
			// The integer Random.Range excludes its maximum, so the Min only guards the index.
			int clipIndex = Mathf.Min( randomAnimations.Length - 1, Random.Range( 0, randomAnimations.Length ) );
			
			animation.clip = randomAnimations[clipIndex];
			animation.Play( randomAnimations[clipIndex].name );
		}
		
		PickNextPlayTime();
	}
	
	#region animation control
	// reset the animation to its initial state if we turn on.
	private void OnEnable()
	{
		PickNextPlayTime();
				
		animation.Play();
		if( animation.clip != null ){
			// Jumping to normalizedTime 1 and sampling poses the object at the clip's last frame
			// before playback is stopped.
			animation[animation.clip.name].normalizedTime = 1.0f;
		}
		animation.Sample();
		animation.Stop();
	}
	
	#region on kill
	private void OnKill( bool gameOver ){
		if( stopOnKilled ){
			this.enabled = false;
		}
	}
	#endregion
	#endregion
}
