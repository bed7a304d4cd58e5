/*
 * Plays one impact clip through audioNode, which falls back to this object's AudioSource at Start.
 * A trigger entry plays it at full volume, while a collision scales the volume by relative speed
 * between two thresholds.
 */
using System;
using UnityEngine;
using Random=UnityEngine.Random;

public class ImpactSound : MonoBehaviour {
	public float minVolumeImpactForce;
	public float maxVolumeImpactForce;
			
	public AudioClip impactSound;
	public AudioSource audioNode; //we don't want it on the object that might be turned off
	
	private void Start() {
		if(audioNode == null){
			audioNode = audio;
		}
	}
	
	private void PlaySound(float volume) {
		if(audioNode != null){
			// The computed volume is further scaled by the global listener volume.
			audioNode.PlayOneShot(impactSound, volume * AudioListener.volume);
		}
	}

	private void OnTriggerEnter(Collider otherCollider) {
		PlaySound(1);
	}
	
	void OnCollisionEnter(Collision collision) {
	    float collisionForce = collision.relativeVelocity.magnitude;
			
      
		float volume=0;
		
		if(collisionForce > minVolumeImpactForce) {
	        if (collisionForce > maxVolumeImpactForce) {
	        	volume=1.0f;
	        } else {
	        	// Linear between the thresholds: with min 2, max 10 and speed 6, the volume is
	        	// (6-2)/(10-2) = 0.5. At or below min it stays 0.
	        	volume = (collisionForce - minVolumeImpactForce)/(maxVolumeImpactForce-minVolumeImpactForce);		        

	        }
	   	}
	   	
	   	PlaySound(volume);
	}
}
