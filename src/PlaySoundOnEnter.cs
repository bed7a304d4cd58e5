/*
 * Plays a sound on targetAudio when anything enters this object's collider or trigger, and can
 * pause it on exit. OnPostLoad resolves targetAudio: the object found by audioTag, which defaults
 * to the player tag, supplies its audio source. If that gives none, this object's own audio is
 * used. The activated flag switches all four handlers off.
 */
using UnityEngine;

public class PlaySoundOnEnter : MonoBehaviour {
	
	public bool activated = true;
	public AudioSource targetAudio;
	public AudioClip sound;
	public bool stopOnExit = false;
	
	public string audioTag = Tags.PLAYER;
	public bool playOneShot = true;		// for triggers that keep getting hit, such as stop sign, we use this to flag true and not worry about it *too* much - if this isnt set a looping, volume reducing fade is used
	public bool playIfIsPlaying = true;
	
	private void Awake() 
	{
		InitialisationController.RegisterPostLoadMessageObject( OnPostLoad );
	}
	
	private void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject( OnPostLoad );
	}
	
	public void OnPostLoad()
	{
		if( targetAudio == null && audioTag != null ){
			targetAudio = CachedUniqueTagObjectMap.GetObject( audioTag ).audio;
		}
		
		if( targetAudio == null )
		{
			targetAudio = audio;
		}
	}
	
	//-------------------------------------------------------------------------
	private void OnCollisionEnter()
	{
		if( !activated ){
			return;
		}
		
		// With playIfIsPlaying off, entering while the target is already playing does nothing.
		if( !playIfIsPlaying && targetAudio != null && targetAudio.isPlaying ){
			return;
		}
		
		if( targetAudio != null ){
			// PlayOneShot plays the assigned sound clip alongside anything already playing;
			// otherwise the source's own clip is started with Play.
			if( playOneShot ){
				targetAudio.PlayOneShot( sound );				
			}
			else{
				targetAudio.Play();
			}
		}
	}
	
	//-------------------------------------------------------------------------
	private void OnTriggerEnter()
	{
		if( !activated ){
			return;
		}

		if( !playIfIsPlaying && targetAudio != null && targetAudio.isPlaying ){
			return;
		}
		
		if( targetAudio != null ){
			if( playOneShot ){
				targetAudio.PlayOneShot( sound );				
			}
			else{
				targetAudio.Play();
			}
		}
	}
	
	//-------------------------------------------------------------------------
	private void OnCollisionExit()
	{
		if( !activated ){
			return;
		}
		
		if( stopOnExit && targetAudio != null ){
			targetAudio.Pause();
		}
	}
	
	//-------------------------------------------------------------------------
	private void OnTriggerExit()
	{
		if( !activated ){
			return;
		}
		
		if( stopOnExit && targetAudio != null ){
			targetAudio.Pause();
		}
	}
}
