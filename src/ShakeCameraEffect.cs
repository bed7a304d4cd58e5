/*
 * Plays a camera shake animation when one of three events happens: start, becoming visible, or a
 * collision. The shake is scaled by how far the camera is from this object. OnPostLoad, registered
 * in Awake, looks up the camera object and its CameraShake component. Until both are found, Shake
 * returns with a warning. Each shake picks a random clip from shakeAnimations and sends it with
 * violence multiplied by a linear distance fall-off.
 */
using UnityEngine;

public class ShakeCameraEffect : MonoBehaviour {
	public AnimationClip[] shakeAnimations;
	
	public float collisionMax;
	public float collisionMin;
	
	public enum ShakeEvent {
		Start,
		OnBecameVisible,
		OnCollision
	}
	public ShakeEvent shakeEvent;
	
	public float fallOffStartDistance = 10.0f;
	public float fallOffEndDistance = 100.0f;
	
	private GameObject cam;
	private CameraShake cameraShake;
	
	public void Awake() {
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnDestroy() {
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnPostLoad() {
		cam = CachedUniqueTagObjectMap.GetObject("CameraShake");
		cameraShake = cam.GetComponent<CameraShake>();
	}
	
	public void Shake(float violence) {
		if (shakeAnimations==null || shakeAnimations.Length==0) {
			return;
		}
		if (cam == null) {
		Debug.LogWarning(GetType() + ".Start(): Trying to shake camera but no camera is tagged CameraShake.");
			return;
		}
		if (cameraShake == null) {
			Debug.LogWarning(GetType() + ".Start(): Trying to shake camera but no camera tagged CameraShake has no CameraShake Component.");
			return;
		}
		
		// Fall-off is 1 up to fallOffStartDistance, 0 from fallOffEndDistance onward, and linear
		// between them. With 10 and 100, a distance of 55 gives 1 - 45/90 = 0.5.
		float distance = (cam.transform.position - transform.position).magnitude;
		
		
		float fallOff = 1f;
		if (distance >= fallOffEndDistance) {
			fallOff = 0f;
		} else if (distance>fallOffStartDistance) {
			float currentDistance = distance - fallOffStartDistance;
			float totalDistance = fallOffEndDistance - fallOffStartDistance;
			if (totalDistance<=0f) {
				fallOff = 0f;
			} else {
				fallOff = 1f - currentDistance/totalDistance;
			}
		}
		
		int shakeAnim = Random.Range(0, shakeAnimations.Length);
		cameraShake.ShakeCamera(shakeAnimations[shakeAnim], violence*fallOff);
	}
	
	public void Start() {
		if (shakeEvent==ShakeEvent.Start) {
			Shake(1f);
		}
	}
	
	public void OnBecameVisible() {
		if (shakeEvent==ShakeEvent.OnBecameVisible) {
			Shake(1f);
		}
	}	
	
	public void OnCollisionEnter(Collision collision) {
		if (shakeEvent==ShakeEvent.OnCollision) {			
			float totalImpulse = collision.relativeVelocity.magnitude;
			float violence = 0f;
			// Relative speed maps linearly onto 0..1 between collisionMin and collisionMax. The
			// division only runs when min < speed <= max, so its divisor is positive. With min 2,
			// max 10 and speed 6 the result is 0.5.
			if(totalImpulse > collisionMin) {
				if (totalImpulse>collisionMax) {
					violence = 1f;
				} else {
					violence = (totalImpulse-collisionMin)/(collisionMax-collisionMin);
				}
			}
			Shake(violence);
		}
	}
}
