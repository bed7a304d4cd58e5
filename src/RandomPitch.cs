/*
 * Picks a random audio pitch between minPitch and maxPitch in Awake and, if playOnStart is set,
 * plays at Start.
 */
using UnityEngine;

public class RandomPitch : MonoBehaviour {
	public float minPitch = 1f;
	public float maxPitch = 1f;
	
	public bool playOnStart;
	// Use this for initialization
	void Awake () {
		if(audio != null)
		{
			audio.pitch = Random.Range( minPitch, maxPitch );
		}
	}
	
	void Start(){
		if(audio != null && playOnStart)
		{
			audio.Play();
		}
	}
}
