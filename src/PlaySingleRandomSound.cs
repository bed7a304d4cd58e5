/*
 * Plays one clip picked at random from hitSounds on this object's AudioSource, at a random pitch
 * between minPitch and maxPitch. playWhen chooses the moment: at Start, when an OnShot message
 * arrives, or when an OnSpawn message arrives.
 */
using UnityEngine;

// Plays a random sound one from given a given list, plays when shot. Optionally, to a min/max pitch ratio
public class PlaySingleRandomSound : MonoBehaviour {
	
	public enum PlayWhen{
		Start,
		OnShot,
		OnSpawn,
	}
	
	public PlayWhen playWhen = PlayWhen.OnShot;
	public AudioClip[] hitSounds;
	
	// these are for effects that are too simple to bother with their own script
	public float minPitch = 1.0f;
	public float maxPitch = 1.0f;
	
	private void PlayRandomSound(){
		if (audio == null || hitSounds == null || hitSounds.Length == 0) {
			return;
		}
		
		// make sure we are not already playing something
		if( audio.isPlaying ){
			return;
		}
		
		// Example: with three clips, Random.Range(0, 3) yields 0, 1 or 2; the Min only keeps the
		// index in range.
		int randomIndex = Mathf.Min( hitSounds.Length - 1, Random.Range( 0, hitSounds.Length ) );
		AudioClip sound = hitSounds[randomIndex];
		audio.clip = sound;
		audio.pitch = Random.Range( minPitch, maxPitch );
		audio.Play();
	}
	
	private void OnShot( Shootable.OnShotParameters shotParameters ){
		if( playWhen == PlayWhen.OnShot ){
			PlayRandomSound();
		}
	}
	
	private void OnSpawn(){
		if( playWhen == PlayWhen.OnSpawn ){
			PlayRandomSound();
		}
	}
	
	private void Start(){
		if( playWhen == PlayWhen.Start ){
			PlayRandomSound();
		}
	}
}
