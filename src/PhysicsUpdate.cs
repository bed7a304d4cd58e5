/*
 * Each frame, sets the physics step length to the last frame's duration.
 */
using UnityEngine;

// Simple class to handle the physics timing if we need to 
// edit the timescale for time slow downs etc
public class PhysicsUpdate : MonoBehaviour {
	void Update () {
		Time.fixedDeltaTime = Time.deltaTime;		
	}
}
