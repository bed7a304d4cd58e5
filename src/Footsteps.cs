/*
 * Plays a random footstep sound whenever playback of a listed animation passes the left or right
 * foot time within its cycle. Awake can take the Animation from a named descendant. Start falls
 * back to this object's own animation and audio components and caches one AnimationState per clip.
 * Each LateUpdate checks every cached state, optionally only while a renderer is visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class Footsteps : MonoBehaviour 
{
	public AnimationClip[] footstepAnimations;
	public float leftFootTime;
	public float rightFootTime;
	public string animationNodeName = null;
	public AudioClip[] footStepSounds;
	
	public float minPitch = 1.0f;
	public float maxPitch = 1.0f;
	
	public AudioSource audioSource = null;
		
	public bool PlayWhenOnScreenOnly = false;
	private bool visible = false;
	
	private Animation animationNode;
	
	private List<AnimationState> footStepAnimationStates = new List<AnimationState>();
	
	void Awake()
	{
		if(animationNodeName != null && animationNodeName != string.Empty)
		{	
			animationNode = transform.FindChildRecursive(animationNodeName).GetComponent<Animation>();
		}
	}
	
	void Start () 
	{
		visible = false;
		
		if(animationNode == null)
		{
			animationNode = animation;
		}
		
		if(audioSource == null)
		{
			audioSource = audio;	
		}
		
		for(int i = 0; i<footstepAnimations.Length; i++)
		{
			// States are looked up by clip name, so each clip must be present in the chosen
			// Animation.
			footStepAnimationStates.Add(animationNode[footstepAnimations[i].name]);
		}
	}
	
	void OnBecameVisible() 
	{
        visible = true;
    }

    void OnBecameInvisible() 
	{
        visible = false;
    }
	
	void LateUpdate()
	{
		if(!visible && PlayWhenOnScreenOnly)
		{
			return;
		}
		
		for(int i = 0; i<footStepAnimationStates.Count; i++)
		{
			AnimationState state = footStepAnimationStates[i];
			
			// Picks a clip index from the sound array for this state's check.
			int footstepClipIndex = Mathf.Min(Random.Range(0, footStepSounds.Length), footStepSounds.Length - 1);
			AudioClip clip = footStepSounds[footstepClipIndex];
			
			// The modulo wraps looping playback to the current cycle before converting to seconds.
			// With length 2 and normalizedTime 3.4, time is 0.8.
			float normalizedTime = state.normalizedTime % 1;
			float time = (normalizedTime * state.length);

			// Left Foot
			if(time - Time.deltaTime < leftFootTime && time >= leftFootTime)
			{
				audioSource.pitch = Random.Range(minPitch, maxPitch);
				audioSource.clip = clip;
				audioSource.PlayOneShot(clip);
			}
			
			// Right Foot
			if(time - Time.deltaTime < rightFootTime && time >= rightFootTime)
			{
				audioSource.pitch = Random.Range(minPitch, maxPitch);
				audioSource.clip = clip;
				audioSource.PlayOneShot(clip);
			}
		}
	}
}
